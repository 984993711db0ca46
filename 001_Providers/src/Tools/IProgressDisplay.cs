namespace Tools
{
    /// <summary>
    /// Progress of a long import: Init with the number of steps, then one Inc per finished step.
    /// </summary>
    public interface IProgressDisplay
    {
        void IProgressDisplay_Init(int count);
        void IProgressDisplay_Inc();
    }
}
