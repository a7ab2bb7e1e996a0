/// <summary>
/// Types of body parts. Used to identify what part of animal a bit belongs to; useful for determining spawn heights & gore shape.
/// </summary>
public enum BodyPartType
{
    /// <summary>
    /// Limb pairs list right before left for thighs, shins and arms.
    /// </summary>
    Head,
    Chest,
    ThighRight,
    ThighLeft,
    ShinRight,
    ShinLeft,
    ArmUpperRight,
    ArmUpperLeft,
    ArmLowerRight,
    ArmLowerLeft,
    Hips,
    Tail,
}
