namespace BaseEngine
{
    /// <summary>
    /// Licence kind the engine reports (a number). Free is 0, so an info that was never filled
    /// counts as free; every value other than Free is a paid licence, DemoBlock a blocked demo.
    /// </summary>
    public enum ELicenceType
    {
        Free = 0,
        DemoBlock = 1,
    }
}
