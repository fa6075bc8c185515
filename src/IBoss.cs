/*
 * Boss contract: launch a skill named by any enum value, end the skill, resume moving, and fall
 * down.
 */
using System;

interface IBoss
{
    void LaunchSkill(Enum type);
    void SkillOver();
    void ResumeMove();

    void Falldown();
    void FalldownOver();
}
