namespace GaltaTia.Properties
{
    /// <summary>
    /// Strongly typed access to the images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("GaltaTia.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Blank 48x48 placeholder of the info dialog's picture.
        /// </summary>
        internal static global::System.Drawing.Bitmap DRADERA_48 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DRADERA_48");
    }
}
