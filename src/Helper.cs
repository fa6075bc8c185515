/*
 * Static Unity helpers used across the game: camera and screen conversions, sprite loading from
 * Resources, timed callbacks through MyTimer, touch lookup by finger ID or UI rectangle, vector
 * rotation and angle math, hierarchy walking, camera screenshots, unique random integers, string
 * parsing and coroutine-driven interpolation. Shared state is limited to a lazily created hidden
 * GameObject used by the axis-rotation overload and a scratch list used by the sphere-drawing
 * coroutine. Several helpers build on one another: WorldToSameZWorld projects through
 * WorldToScreenPoint and back, Angle relies on the axis overload of GetVectorRotateAngle, and
 * GetAllChildComponent filters the list produced by GetAllChild.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using System;


/// <summary>
/// Helper.
/// </summary>
public static class Helper
{
	/// <summary>
	/// Scratch buffer for DrawSphere, cleared at the start of each latitude ring.
	/// </summary>
	private static List<Vector3> testCircleList = new List<Vector3>();
	/// <summary>
	/// Callback that receives the finger ID picked by the GetFingerID overloads.
	/// </summary>
	public delegate void FingerID(int i);

	//convert world position to UI position
	public static Vector3 WorldToScreenPoint(Camera cam, Vector3 worldPosition)
	{
		return cam.WorldToScreenPoint(worldPosition);
	}

	public static Vector3 ScreenToWorldPosition(this Camera cam, Vector2 screenPoint, float canvasPlaneDistance)
	{
		return cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, canvasPlaneDistance));
	}

	/// <summary>
	/// Same z value the world.
	/// </summary>
	/// <param name="cam">Cam.</param>
	/// <param name="zValue">Z value.</param>
	/// <param name="set">Set.</param>
	public static void WorldToSameZWorld(Camera cam, float zValue, ref Vector3 set)
	{
		Vector3 uiPosition = WorldToScreenPoint(cam, set);
		// The point goes to screen space and back at depth zValue from the camera, so it keeps the
		// same screen pixel but sits at that distance along the view ray.
		set = ScreenToWorldPosition(cam, uiPosition, zValue);
	}

	public static Sprite SpriteLoader(string name)
	{
		var texture = Resources.Load(name, typeof(Texture2D)) as Texture2D;
		// The sprite covers the whole texture with a centered pivot and takes the texture's name.
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		sprite.name = texture.name;
		return sprite;
	}

	public static Sprite SpriteLoader(string name, string defaultName)
	{
		var texture = Resources.Load(name, typeof(Texture2D)) as Texture2D;
		// The default path is loaded only when the first load yields no Texture2D.
		if (texture == null)
			texture = Resources.Load(defaultName, typeof(Texture2D)) as Texture2D;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		sprite.name = texture.name;
		return sprite;
	}

	public static string WaitTimeCall(float time, UnityAction action)
	{
		// The name is built from GameManager.main.GetSpecialName() and returned so the caller can
		// identify the scheduled entry later.
		string name = string.Format("Wait Time Call Action Name {0}", GameManager.main.GetSpecialName());

		// Registers a TimeLimit action with MyTimer whose completion callback runs action after
		// time.
		MyTimer.main.AddAction(new MyTimer.ActionInfo(name, MyTimer.TimerType.Timescale, MyTimer.ActionType.TimeLimit,
			null, null, () => action.Invoke(), time));
		return name;
	}

	public static void WaitTimeCall(float time, string actionName, UnityAction action)
	{
		// Same scheduling as above, but the caller supplies the entry name and gets nothing back.
		MyTimer.main.AddAction(new MyTimer.ActionInfo(actionName, MyTimer.TimerType.Timescale, MyTimer.ActionType.TimeLimit,
			null, null, () => action.Invoke(), time));
	}

	#region 觸碰事件

	// fingerID to index
	public static int GetFingerIndex(int fingerId)
	{
		// -1 means the finger is not among the current touches.
		int index = -1;

		// Touch indexes shift as fingers lift, so the ID has to be searched again each time.
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).fingerId.Equals(fingerId))
			{
				index = i;
				break;
			}
		}

		return index;
	}

	public static Touch CurrentTouch(int fingerID)
	{
		int index = GetFingerIndex(fingerID);
		// A finger no longer on the screen reads as canceled.
		return index < 0 ? new Touch { fingerId = fingerID, phase = TouchPhase.Canceled } : Input.GetTouch(index);
	}

	//get specific area in finger
	public static int GetFingerID(RectTransform rectTransform, Camera camera, FingerID getIDCall)
	{
		int valueFingerID = -1;

		foreach (Touch touch in Input.touches)
		{
			// Only touches that began this frame inside the rect qualify; the first match wins and
			// is reported through both the callback and the return value.
			if (touch.phase.Equals(TouchPhase.Began) &&
			    RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, camera))
			{
				valueFingerID = touch.fingerId;
				if (getIDCall != null)
					getIDCall(valueFingerID);
				break;
			}
		}

		return valueFingerID;
	}

	public static int GetFingerID(RectTransform rectTransform, RectTransform removeRect, Camera camera, FingerID getIDCall)
	{
		int valueFingerID = -1;

		foreach (Touch touch in Input.touches)
		{
			// Same as the plain overload, except a touch that also falls inside removeRect is
			// skipped.
			if (touch.phase.Equals(TouchPhase.Began) &&
			    RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, camera) &&
			    !RectTransformUtility.RectangleContainsScreenPoint(removeRect, touch.position, camera))
			{
					valueFingerID = touch.fingerId;
					if (getIDCall != null)
						getIDCall(valueFingerID);
					break;
			}
		}

		return valueFingerID;
	}



	//get specific area in finger
	public static int GetFingerIDAllways(RectTransform rectTransform, Camera camera, FingerID getIDCall)
	{
		int valueFingerID = -1;
		
		foreach (Touch touch in Input.touches)
		{
			// Unlike GetFingerID, any phase is accepted, so a finger that slid into the rect after
			// touching down is also picked up.
			if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, camera))
			{
				valueFingerID = touch.fingerId;
				if (getIDCall != null)
					getIDCall(valueFingerID);
				break;
			}
		}
		
		return valueFingerID;
	}
	
	
	//get UI object in finger
	public static bool GetPointInRect(RectTransform rectTransform, Camera camera, Vector2 point)
	{
		bool isIn = false;
		
		if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, point, camera))
			isIn = true;
		
		return isIn;
	}
	
	#endregion

	#region math resolution

	public static Vector3 ResetVector3Y(this Vector3 original, float yValue)
	{
		return new Vector3(original.x, yValue, original.z);
	}

	/// <summary>
	/// Angle from original
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="direction">Right and left.</param>
	/// <param name="originalVector">Original vector.</param>
	/// <param name="angle">Angle.</param>
	public static Vector3 GetVectorRotateAngle(Direction direction, Vector2 originalVector, float angle)
	{
		Vector2 endVector = Vector3.zero;

		// Right keeps the angle positive (counterclockwise in x-y), Left negates it.
		angle = (direction == Direction.Right ? 1 : -1) * angle;

		// Standard 2D rotation; the result's y becomes world z, so the vector lies on the x-z
		// plane, normalized. Example: (1,0), 90, Right gives (0,1), returned as (0,0,1).
		endVector.x = originalVector.x * Mathf.Cos(angle * Mathf.PI / 180) 
			- originalVector.y * Mathf.Sin(angle * Mathf.PI / 180);
		endVector.y = originalVector.x * Mathf.Sin(angle * Mathf.PI / 180) 
			+ originalVector.y * Mathf.Cos(angle * Mathf.PI / 180);

		return new Vector3(endVector.x, 0, endVector.y).normalized;
	}

	public static Vector3 GetVectorRotateAngle(Vector2 originalVector, float angle)
	{
		Vector2 endVector = Vector2.one;
		
		// Same rotation with no direction sign, so a positive angle turns counterclockwise.
		endVector.x = originalVector.x * Mathf.Cos(angle * Mathf.PI / 180) 
			- originalVector.y * Mathf.Sin(angle * Mathf.PI / 180);
		endVector.y = originalVector.x * Mathf.Sin(angle * Mathf.PI / 180) 
			+ originalVector.y * Mathf.Cos(angle * Mathf.PI / 180);
		
		
		
		return new Vector3(endVector.x, 0, endVector.y).normalized;
	}

	/// <summary>
	/// Hidden object reused so the rotation can be done with Transform; created on first use and
	/// left in the scene.
	/// </summary>
	public static GameObject getVectorRotateAngleTempObj;

	public static Vector3 GetVectorRotateAngle(Vector3 originalDirection, float rotateAngle, Vector3 axis)
	{
		if (getVectorRotateAngleTempObj == null)
		{
			getVectorRotateAngleTempObj = new GameObject("Helper.GetVectorRotateAngle Need Obj");
		}

		// Face along originalDirection, turn about the world axis, and read the new forward as the
		// rotated direction.
		getVectorRotateAngleTempObj.transform.rotation = Quaternion.LookRotation(originalDirection);
		getVectorRotateAngleTempObj.transform.Rotate(axis, rotateAngle, Space.World);

		return getVectorRotateAngleTempObj.transform.forward.normalized;
	}

	/// <summary>
	/// Spherical coordinates in degrees: angle1 is elevation from the x-z plane, angle2 turns
	/// around y. Example: radius 1, angle1 0, angle2 90 gives original + (0,0,1); angle1 90 gives
	/// original + (0,1,0).
	/// </summary>
	public static Vector3 GetCircleFun(Vector3 original, float radius, float angle1, float angle2)
	{
		Vector3 vector = Vector3.zero;
		
		vector.x = original.x + 
			radius * Mathf.Cos((angle2) * Mathf.PI / 180) * Mathf.Cos((angle1) * Mathf.PI / 180);
		vector.y = original.y + 
			radius * Mathf.Sin((angle1) * Mathf.PI / 180);
		vector.z = original.z + 
			radius * Mathf.Sin((angle2) * Mathf.PI / 180) * Mathf.Cos((angle1) * Mathf.PI / 180);
		
		return vector;
	}

	/// <summary>
	/// Debug coroutine tracing latitude rings every 10 degrees from -90 to 90, one segment per
	/// degree of longitude, pausing 0.02s per step; lines are drawn with infinite duration.
	/// </summary>
	static IEnumerator DrawSphere(Vector3 original, float radius)
	{
		for (int i = -90; i <= 90; i += 10)
		{
			testCircleList.Clear();

			for (int j = 0; j <= 360; j++)
			{
				testCircleList.Add(GetCircleFun(original, radius, i, j));

				if (j != 0)
				{
					Debug.DrawLine(testCircleList[j - 1], testCircleList[j], Color.red, Mathf.Infinity);
				}

				else if (j == 360)
				{
					Debug.DrawLine(testCircleList[j], testCircleList[0], Color.red, Mathf.Infinity);
				}

				yield return new WaitForSeconds(0.02f);
			}
		}
	}

	/// <summary>
	/// Get which Side the check vector is.
	/// </summary>
	/// <returns><c>true</c>, if is left side, <c>false</c> otherwise.</returns>
	/// <param name="originalLeft">Original left.</param>
	/// <param name="originalRight">Original right.</param>
	/// <param name="check">The vector that you want to check is left or right.</param>
	public static bool GetVectorSide(Vector2 originalLeft, Vector2 originalRight, Vector2 check)
	{
		// Uses unsigned angles: check counts as left when it is closer to originalLeft than to
		// originalRight; a tie returns false.
		float angleLeft = Vector2.Angle(originalLeft, check);
		float angleRight = Vector2.Angle(originalRight, check);

		return angleLeft < angleRight;
	}

	/// <summary>
	/// childInfo class contain Transform and level info.
	/// </summary>
	[Serializable]
	public class ChildInfo
	{

		public Transform tra;

		/// <summary>
		/// Depth relative to the starting call: the target gets the level passed in, its direct
		/// children that level plus one.
		/// </summary>
		public int level;

		public ChildInfo(Transform tra, int level)
		{
			this.tra = tra;
			this.level = level;
		}
	}
	/// <summary>
	/// Gets all child wuth their level by recursion.
	/// </summary>
	/// <returns>All child with their level</returns>
	/// <param name="target">Target.</param>
	/// <param name="containTarget">If set to <c>true</c> contain target.</param>
	/// <param name="level">hierarchy level number (default = 0)</param>
	public static List<ChildInfo> GetAllChild(Transform target, bool containTarget, int level = 0)
	{
		// Pre-order walk: each child is added before its descendants. Example: A with child B, B
		// with child C, containTarget true, level 0 gives A0, B1, C2.
		List<ChildInfo> childInfo = new List<ChildInfo>();

		if (containTarget)
			childInfo.Add(new ChildInfo(target, level));

		foreach (Transform child in target)
		{
			childInfo.Add(new ChildInfo(child, level + 1));

			if (child.childCount != 0)
				childInfo.AddRange(GetAllChild(child, false, level + 1));
		}

		return childInfo;
	}

	/// <summary>
	/// Get the all child component by recursion.
	/// </summary>
	/// <returns>The all child component.</returns>
	/// <param name="target">Target.</param>
	/// <param name="containSelf">If set to <c>true</c> is should contain calss by target.</param>
	/// <typeparam name="T">The variable type.</typeparam>
	public static List<T> GetAllChildComponent<T>(Transform target, bool containSelf = true)
	{
		List<T> components = new List<T>();

		List<ChildInfo> childInfo = GetAllChild(target, containSelf);

		for (int i = 0; i < childInfo.Count; i++)
		{

			// The non-generic check lets T be an interface; only the first component of T on each
			// transform is collected, in GetAllChild order.
			if (childInfo[i].tra.GetComponent(typeof(T)))
			{
				
				components.Add(childInfo[i].tra.GetComponent<T>());
				
			}
			
		}
		
		return components;
	}

	/// <summary>
	/// Get the specific position.
	/// </summary>
	/// <returns>The vector position.</returns>
	/// <param name="originalPosition">Original position.</param>
	/// <param name="vector">Vector.</param>
	/// <param name="distance">Distance.</param>
	public static Vector3 GetVectorPosition(this Vector3 originalPosition, Vector3 vector, float distance)
	{
		Vector3 vec = vector;
		// Zeroing one component gives a vector whose angle to vec has sine |component|/|vec|; with
		// the sign restored that is the normalized component, so the result is originalPosition +
		// vec.normalized * distance. Example: vec (3,4,0), distance 10 adds (6,8,0).
		Vector3 _xVec = new Vector3(0, vec.y, vec.z);
		Vector3 _yVec = new Vector3(vec.x, 0, vec.z);
		Vector3 _zVec = new Vector3(vec.x, vec.y, 0);

		return new Vector3
		{
			x = originalPosition.x + (Mathf.Sign(vec.x) * Mathf.Sin(Vector3.Angle(vec, _xVec) * Mathf.PI / 180) * distance),
			y = originalPosition.y + (Mathf.Sign(vec.y) * Mathf.Sin(Vector3.Angle(vec, _yVec) * Mathf.PI / 180) * distance),
			z = originalPosition.z + (Mathf.Sign(vec.z) * Mathf.Sin(Vector3.Angle(vec, _zVec) * Mathf.PI / 180) * distance)
		};
	}

	#endregion

	public static Sprite ScreenShot(Camera mCam, Rect shotRect, string name = "ScreenShot")
	{
		// The camera renders once into an off-screen target sized to shotRect, with its viewport
		// set to shotRect; its pixelRect and target are restored afterwards.
		RenderTexture renderTexture = new RenderTexture((int)shotRect.width, (int)shotRect.height, 2);
		Rect camRect = mCam.pixelRect;
		mCam.pixelRect = shotRect;
		mCam.targetTexture = renderTexture;
		mCam.Render();

		// ReadPixels reads from the active render texture, so it is set before reading and cleared
		// after.
		RenderTexture.active = renderTexture;
		Texture2D texture2D = new Texture2D((int)shotRect.width, (int)shotRect.height, TextureFormat.RGB24, false);
		texture2D.ReadPixels(new Rect(0, 0, shotRect.width, shotRect.height), 0, 0);
		texture2D.Apply();
		mCam.targetTexture = null;
		mCam.pixelRect = camRect;
		RenderTexture.active = null;
		GameObject.Destroy(renderTexture);
		
		// The sprite refers to texture2D, so the texture stays alive for as long as the sprite is
		// used.
		Sprite sp = Sprite.Create(texture2D, new Rect(0, 0, shotRect.width, shotRect.height), new Vector2(0.5f, 0.5f));
		sp.name = name;
		return sp;
	}

	public static Sprite ScreenShot(Camera mCam, Rect shotRect, Rect textureRect, string name = "ScreenShot")
	{
		RenderTexture renderTexture = new RenderTexture((int)shotRect.width, (int)shotRect.height, 2);
		Rect camRect = mCam.pixelRect;
		mCam.pixelRect = shotRect;
		mCam.targetTexture = renderTexture;
		mCam.Render();

		RenderTexture.active = renderTexture;
		Texture2D texture2D = new Texture2D((int)shotRect.width, (int)shotRect.height, TextureFormat.RGB24, false);
		texture2D.ReadPixels(new Rect(0, 0, shotRect.width, shotRect.height), 0, 0);
		texture2D.Apply();
		mCam.targetTexture = null;
		mCam.pixelRect = camRect;
		RenderTexture.active = null;
		GameObject.Destroy(renderTexture);

		Debug.Log(shotRect + "\n" + textureRect);

		// Crops a centered textureRect-sized region; a 800x600 shot with a 400x300 textureRect
		// starts at (200,150).
		Sprite sp = Sprite.Create(texture2D, new Rect((shotRect.width - textureRect.width) / 2, (shotRect.height - textureRect.height) / 2, textureRect.width, textureRect.height), new Vector2(0.5f, 0.5f));
		sp.name = name;
		return sp;
	}

	#region 隨機方法

	/// <summary>
	/// 取得不重複的亂數
	/// </summary>
	/// <returns>亂數陣列</returns>
	/// <param name="sum">回傳幾個數量</param>
	/// <param name="min">最小值)</param>
	/// <param name="max">最大值</param>
	public static int[] GetRandoms(int sum, int min, int max){
		// System.Random.Next excludes max, so the range holds max-min values; sum 3 with min 0 and
		// max 3 passes and can only yield 0, 1 and 2 in some order.
		if (max - min < sum) {
			return null;
		}
		//建立亂數陣列
		int[] randoms = new int[sum];
		//儲存執行每次取出對應亂數陣列的index
		int counter = 0;
		//執行接近min 與 max偏差之前最大的次數(參考Random Algorithm圖示2)
		int iterations = 0;
		//建立雜湊表
		Hashtable hashTable = new Hashtable();
		//Random 產生亂數
		System.Random r = new System.Random();
		// Draws until sum distinct values are stored; keys equal values, so ContainsValue acts as
		// a membership test, and results keep draw order.
		while (hashTable.Count < sum)
		{
			//每次 取出min-max之間的隨機數
			int val = r.Next(min, max);
			//若雜湊表沒有包含(找到)此值
			if (!(hashTable.ContainsValue(val)))
			{
				//加入雜湊表
				hashTable.Add(val, val);
				//儲存亂數
				randoms[counter] = val;
				counter++;
			}
			iterations++;
		}
		return randoms;
	}


	/// <summary>
	/// 取得給定數量的陣列
	/// </summary>
	/// <param name="sum">Sum.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static int[] GetRandoms(int sum, int min, int max, params int[] except)
	{
		// Excluded entries are subtracted from the available count before any drawing.
		if (max - min - except.Length < sum) {
			return null;
		}
		//建立亂數陣列
		int[] randoms = new int[sum];
		//儲存執行每次取出對應亂數陣列的index
		int counter = 0;
		//執行接近min 與 max偏差之前最大的次數(參考Random Algorithm圖示2)
		int iterations = 0;
		//建立雜湊表
		Hashtable hashTable = new Hashtable();
		//Random 產生亂數
		System.Random r = new System.Random();
		while (hashTable.Count < sum)
		{
			//每次 取出min-max之間的隨機數
			int val = r.Next(min, max);
			//若雜湊表沒有包含(找到)此值
			if (!(hashTable.ContainsValue(val)) && !except.Contains(val))
			{
				//加入雜湊表
				hashTable.Add(val, val);
				//儲存亂數
				randoms[counter] = val;
				counter++;
			}
			iterations++;
		}
		return randoms;
	}

	#endregion

	/// <summary>
	/// 取得射線撞到的位置(Get the specific layer position)
	/// </summary>
	/// <returns>射線碰到的點</returns>
	/// <param name="originalPosition">點位置</param>
	/// <param name="direction">方向</param>
	/// <param name="layerIndex">取得first index所指定的layer種類</param>
	public static Vector3 GetRaycastPoint(Vector3 originalPosition, Vector3 direction, int layerIndex)
	{
		//設定射線參數
		Ray ray = new Ray();
		ray.origin = originalPosition;
		ray.direction = direction;
		RaycastHit hit = new RaycastHit();
		// Only layer layerIndex is tested, up to 1000 units; with no hit, hit stays default and
		// the returned point is Vector3.zero.
		Physics.Raycast(ray, out hit, 1000, 1 << layerIndex);

		return hit.point;
	}

	/// <summary>
	/// 從字串取得int值陣列(string to int array)
	/// </summary>
	/// <returns>int值陣列</returns>
	/// <param name="input">字串</param>
	/// <param name="separator">分隔符號</param>
	public static int[] StringToIntArray(string input, char separator)
	{
		// "1,2,3" with ',' gives {1,2,3}; an empty part, such as from a trailing separator, makes
		// int.Parse throw FormatException.
		string[] parts = input.Split(new char[]{separator});
		int[] output = new int[parts.Length];

		for(int i = 0; i < parts.Length; i ++)
		{
			output [i] = int.Parse (parts[i]);
		}

		return output;
	}

	/// <summary>
	/// 從字串取得float值陣列(string to float array)
	/// </summary>
	/// <returns>float值陣列</returns>
	/// <param name="input">字串</param>
	/// <param name="separator">分隔符號</param>
	public static float[] StringToFloatArray(string input, char separator)
	{
		string[] parts = input.Split(new char[]{separator});
		float[] output = new float[parts.Length];

		for(int i = 0; i < parts.Length; i ++)
		{
			// InvariantCulture keeps '.' as the decimal mark whatever the device locale.
			output [i] = float.Parse (parts[i], System.Globalization.CultureInfo.InvariantCulture);
		}

		return output;
	}

	/// <summary>
	/// Receives the interpolated value and the elapsed fraction of the run.
	/// </summary>
	public delegate void FloatLerpAction(float currentValue, float progress); 

	public static IEnumerator FloatLerp(float start, float end, float needTime, FloatLerpAction progressAction)
	{
		float progress = 0.0f; 
		float currentValue = 0.0f;

		// Each step adds GameGrobal.deltaTime and waits that long. Example: needTime 1, deltaTime
		// 0.3 calls back at fractions 0.3, 0.6, 0.9, 1.2; Mathf.Lerp clamps, so the last value
		// equals end while the reported fraction is over 1.
		while ((progress / needTime) < 1)
		{
			//add time value
			progress += GameGrobal.deltaTime;
			
			//lerp
			currentValue = Mathf.Lerp(start, end, progress / needTime);

			progressAction(currentValue, progress / needTime);
			yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
	}

	/// <summary>
	/// 透過Animation Curve Lerp數值(curve LerpAnimationCurve)
	/// </summary>
	/// <param name="curve">AnimationCurve</param>
	/// <param name="floatLerpAction">返回數值以及progress</param>
	public static IEnumerator LerpAnimationCurve(AnimationCurve curve, FloatLerpAction floatLerpAction)
	{
		float progress = 0;
		// The curve is read over time 0 to 1 whatever its key range; waiting first means the first
		// callback comes one step late.
		while (progress < 1)
		{
			yield return new WaitForSeconds(GameGrobal.deltaTime);
			
			progress += GameGrobal.deltaTime;
			floatLerpAction(curve.Evaluate(progress), progress);
		}
	}

	public static Vector2 RandomOnUnitCicle()
	{
		Vector2 n = new Vector2();
		// Both arguments are ints, so the int overload returns a whole degree from 0 to 359.
		float angle = UnityEngine.Random.Range(0, 360);

		n.x =  Mathf.Cos(angle * Mathf.PI / 180);
		n.y = Mathf.Sin(angle * Mathf.PI / 180);
		return n;
	}


	public static Vector3 GetVerticalVector(Vector3 normalizeDirection, Vector3 normalizeStartPosition)
	{
		// D fixes the plane through the start point with normal normalizeDirection; a random x-y
		// offset is chosen and z is solved to stay on that plane, so the returned unit vector is
		// perpendicular to normalizeDirection.
		float D = -(normalizeDirection.x * normalizeStartPosition.x
        	+ normalizeDirection.y * normalizeStartPosition.y + normalizeDirection.z * normalizeStartPosition.z);

		Vector3 point = Vector3.zero;

		Vector2 n = UnityEngine.Random.insideUnitCircle;

		point.x = n.x + normalizeStartPosition.x;
		point.y = n.y + normalizeStartPosition.y;

		point.z = -(D + normalizeDirection.x * point.x + normalizeDirection.y * point.y) / normalizeDirection.z;

		return (point - normalizeStartPosition).normalized;
	}

	public static Vector3 PointCenter(Vector3 position1, Vector3 position2)
	{
		return new Vector3((position1.x + position2.x) / 2, (position1.y + position2.y) / 2, (position1.z + position2.z) / 2);
	}

	#region Angle

	public static float Angle(Vector3 from, Vector3 to)
	{
		// The cross product is the axis normal to both vectors; turning from by +90 and -90 about
		// it and checking which lies closer to to picks the side, giving a 0 to 360 result.
		// Example: from (0,0,1), to (1,0,0): axis (0,1,0), vector1 matches to, so 90 becomes 270.
		Vector3 v3 = Vector3.Cross(from, to);
		
		//make vector
		Vector3 vector1 = Helper.GetVectorRotateAngle(from, 90, v3);
		Vector3 vector2 = Helper.GetVectorRotateAngle(from, -90, v3);
		
		bool leftOrRight = Vector3.Angle(vector1, to) < Vector3.Angle(vector2, to);
		
		float angle = Vector3.Angle(from, to);
		if(leftOrRight)
		{
			angle = 360  - angle;
		}
		
		return angle;
	}



	public static float Angle(Transform target, Vector3 from, Vector3 to)
	{
		// Same as Angle but with a normalized axis, and it draws vector1 red, vector2 blue and the
		// axis green from target for inspection.
		Vector3 v3 = Vector3.Cross(from, to).normalized;
		
		//make vector
		Vector3 vector1 = Helper.GetVectorRotateAngle(from, 90, v3);
		Vector3 vector2 = Helper.GetVectorRotateAngle(from, -90, v3);
		Debug.DrawRay(target.position, vector1 * 10, Color.red);
		Debug.DrawRay(target.position, vector2 * 10, Color.blue);
		Debug.DrawRay(target.position, v3 * 10, Color.green);

		bool leftOrRight = Vector3.Angle(vector1, to) < Vector3.Angle(vector2, to);
		
		float angle = Vector3.Angle(from, to);
		if(leftOrRight)
		{
			angle = 360  - angle;

		}
		
		return angle;
	}
	#endregion
}
