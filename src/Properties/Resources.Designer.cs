namespace WizzRSS.Properties
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("WizzRSS.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Red
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Red"); }
        }

        internal static global::System.Drawing.Bitmap Blue
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Blue"); }
        }

        internal static global::System.Drawing.Bitmap Purple
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Purple"); }
        }

        internal static global::System.Drawing.Bitmap Yellow
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Yellow"); }
        }

        internal static global::System.Drawing.Bitmap None
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("None"); }
        }

        internal static global::System.Drawing.Bitmap home
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("home"); }
        }

        internal static global::System.Drawing.Bitmap busy
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("busy"); }
        }

        internal static global::System.Drawing.Bitmap opensidebar
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("opensidebar"); }
        }

        internal static global::System.Drawing.Bitmap find
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("find"); }
        }

        internal static global::System.Drawing.Bitmap help
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("help"); }
        }

        internal static global::System.Drawing.Bitmap options
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("options"); }
        }

        internal static global::System.Drawing.Bitmap weather
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("weather"); }
        }

        internal static global::System.Drawing.Bitmap folder
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("folder"); }
        }

        internal static global::System.Drawing.Bitmap folderopen
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("folderopen"); }
        }

        internal static global::System.Drawing.Bitmap feed
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("feed"); }
        }
    }
}
