/// <summary>
/// A point over it counts as arrived; Rules ends the level once every point is.
/// </summary>
public class TargetAttachment : Attachment
{
}
