/*
 * Inspector record pairing a skill type with its button sprite and click action.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class BallSkillInfo
{
    public SkillType skillType;
    public Sprite ballSkillSprite;
    public UnityEvent activeBallSkillCall;
}
