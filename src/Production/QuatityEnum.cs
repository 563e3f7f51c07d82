namespace Assets.Scripts.Production
{
    /// <summary>
    /// House and dog quality as the saves store it: 0, 1 and 2.
    /// </summary>
    public enum QuatityEnum
    {
        Cheap,
        Normal,
        Famous,
    }
}
