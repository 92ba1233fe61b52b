namespace TorneMex
{
    /// <summary>
    /// The number of a tech goes into the storage keys "SRS{content},{set},{tech},{index}".
    /// </summary>
    internal enum SRStechT
    {
        e_SRS_Undefined,
        e_SRS_Global,
        e_SRS_TSHD,
        e_SRS_WOWHD,
        e_SRS_CSHP360
    }
}
