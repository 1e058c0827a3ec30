namespace SpellCaster3.Properties {
    using System.Drawing;

    /// <summary>
    /// The images embedded in the assembly.
    /// </summary>
    internal static class Resources {
        private static Bitmap _BaseIcon;

        /// <summary>
        /// The 44x44 tile an icon with an alias is drawn on: a blank placeholder.
        /// </summary>
        internal static Bitmap BaseIcon {
            get {
                if(_BaseIcon == null) {
                    _BaseIcon = new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("SpellCaster3.Properties.BaseIcon.png"));
                }
                return _BaseIcon;
            }
        }
    }
}
