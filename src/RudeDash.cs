/*
 * Goes on the dashing ball: any collision with a Wall, Scene Item, Boss or Rock collider ends the
 * dash through RudeDashManager.DashOver.
 */
using UnityEngine;

public class RudeDash : MonoBehaviour 
{
	private void OnCollisionEnter(Collision collision) {
		if (collision.collider.tag.Equals ("Wall") || collision.collider.tag.Equals ("Scene Item") || 
			collision.collider.tag.Equals("Boss") || collision.collider.tag.Equals ("Rock")) {
			RudeDashManager.main.DashOver ();
		}
	}


}
