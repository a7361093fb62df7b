namespace Agilent.SA.MAC
{
    using System;
    public class PostSetupEventArgs : EventArgs
    {
        /// <summary>
        /// Passes the PreviewSettingFlag to post setup event handlers
        /// </summary>
        public bool PreviewSettingPassed { get; set; }

        /// <summary>
        /// Passes the auto-set RF level flag to post setup event handlers.
        /// </summary>
        public bool AutoSetRFLevelPassed { get; set; }
    }
}
