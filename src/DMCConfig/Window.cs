/*
 * Keeps the window's minimized flag. XML serialization skips the bool Minimized and stores only
 * the string Minimiert, which is "Y" for true and empty for false.
 */
using System;

namespace DMCConfig
{
    [Serializable]
    public class Window
    {
        bool _Minimized = false;


        [System.Xml.Serialization.XmlIgnore]
        public bool Minimized
        {
            get
            {
                return _Minimized;
            }
            set
            {
                _Minimized = value;
            }
        }

        public string Minimiert
        {
            get
            {
                return Minimized ? "Y" : "";
            }
            set
            {
                // An empty or null value keeps the current flag, so an empty element leaves the
                // constructor's false. Otherwise only "y" in either case gives true, and "yes"
                // gives false.
                if (!string.IsNullOrEmpty(value))
                {
                    Minimized = value.ToLower() == "y" ? true : false;
                }
            }
        }

        public Window()
        {
            Default();
        }

        public void Default()
        {
            Minimized = false;
        }
    }
}
