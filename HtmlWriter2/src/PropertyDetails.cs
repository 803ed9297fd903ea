/*
 * Holds one property's name, display label and whether it is shown.
 */
using System;

namespace HtmlWriter2
{
    class PropertyDetails
    {
        #region Public Variables
        public string Name;
        public string DisplayName;
        public Boolean ShowInMSG = true; 
        #endregion
    }
}
