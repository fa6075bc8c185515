/// <summary>
/// Pig body component that adds no members of its own to NormalEnemyBody.
/// </summary>
public class PigBody : NormalEnemyBody
{
    
}
