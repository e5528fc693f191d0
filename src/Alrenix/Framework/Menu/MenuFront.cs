namespace Alrenix.Framework.Menu
{
    /// <summary>
    /// The front (main menu) screen; it starts open.
    /// </summary>
    public class MenuFront : MenuScreenBase
    {
        void Start()
        {
            isOpen = true;
            DoStart();
        }
    }
}
