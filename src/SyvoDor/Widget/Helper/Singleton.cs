namespace SyvoDor.Widget.Helper
{
    /// <summary>
    /// Hands the one MainWindow to the windows that send their files through it.
    /// </summary>
    public class Singleton
    {
        private static readonly Singleton instance = new Singleton();

        private Singleton()
        {
        }

        public static Singleton Instance
        {
            get { return instance; }
        }

        public MainWindow MainWindow { get; set; }
    }
}
