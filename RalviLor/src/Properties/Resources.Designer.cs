namespace RalviLor.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images of the forms, from Resources.resx (blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("RalviLor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap About
        {
            get { return (Bitmap)ResourceManager.GetObject("About", resourceCulture); }
        }

        internal static Bitmap BatchOst_Converter
        {
            get { return (Bitmap)ResourceManager.GetObject("BatchOst_Converter", resourceCulture); }
        }

        internal static Bitmap Dark_blue_background1
        {
            get { return (Bitmap)ResourceManager.GetObject("Dark_blue_background1", resourceCulture); }
        }

        internal static Bitmap MAINICON
        {
            get { return (Bitmap)ResourceManager.GetObject("MAINICON", resourceCulture); }
        }

        internal static Bitmap Open
        {
            get { return (Bitmap)ResourceManager.GetObject("Open", resourceCulture); }
        }

        internal static Bitmap Section_Bottom
        {
            get { return (Bitmap)ResourceManager.GetObject("Section_Bottom", resourceCulture); }
        }

        internal static Bitmap alert32
        {
            get { return (Bitmap)ResourceManager.GetObject("alert32", resourceCulture); }
        }

        internal static Bitmap buy
        {
            get { return (Bitmap)ResourceManager.GetObject("buy", resourceCulture); }
        }

        internal static Bitmap helpp
        {
            get { return (Bitmap)ResourceManager.GetObject("helpp", resourceCulture); }
        }

        internal static Bitmap m_exit
        {
            get { return (Bitmap)ResourceManager.GetObject("m_exit", resourceCulture); }
        }

        internal static Bitmap sectionheader
        {
            get { return (Bitmap)ResourceManager.GetObject("sectionheader", resourceCulture); }
        }
    }
}
