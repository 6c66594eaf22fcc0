namespace DMCSnapi.Resources
{
    /// <summary>
    /// Strongly typed access to the texts of Resource.resx.
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("GaltaTia.DMCSnapi.Resources.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static string imtColorNotSupported => ResourceManager.GetString("imtColorNotSupported");

        internal static string imtGreyScaleNotSupported => ResourceManager.GetString("imtGreyScaleNotSupported");

        internal static string imtInvalidSig2 => ResourceManager.GetString("imtInvalidSig2");

        internal static string imtInvalidOldDocCap => ResourceManager.GetString("imtInvalidOldDocCap");

        internal static string imtProc15434Bytes => ResourceManager.GetString("imtProc15434Bytes");

        internal static string imtProc15434DataLength => ResourceManager.GetString("imtProc15434DataLength");

        internal static string imtProc15434DataSize => ResourceManager.GetString("imtProc15434DataSize");

        internal static string imtProc15434Expected => ResourceManager.GetString("imtProc15434Expected");

        internal static string imtProc15434FileTypeMismatch => ResourceManager.GetString("imtProc15434FileTypeMismatch");

        internal static string imtProc15434ImageSize => ResourceManager.GetString("imtProc15434ImageSize");

        internal static string imtProc15434Invalid => ResourceManager.GetString("imtProc15434Invalid");

        internal static string imtProc15434InvalidETX => ResourceManager.GetString("imtProc15434InvalidETX");

        internal static string imtProc15434InvalidFT => ResourceManager.GetString("imtProc15434InvalidFT");

        internal static string imtProc15434InvalidHeader => ResourceManager.GetString("imtProc15434InvalidHeader");

        internal static string imtProc15434InvalidSTX => ResourceManager.GetString("imtProc15434InvalidSTX");

        internal static string imtProc15434Missing30 => ResourceManager.GetString("imtProc15434Missing30");

        internal static string imtProc15434MissingCompression => ResourceManager.GetString("imtProc15434MissingCompression");

        internal static string imtProc15434Parse => ResourceManager.GetString("imtProc15434Parse");

        internal static string imtProc15434ParseEntry => ResourceManager.GetString("imtProc15434ParseEntry");

        internal static string imtProc15434Recv => ResourceManager.GetString("imtProc15434Recv");
    }
}
