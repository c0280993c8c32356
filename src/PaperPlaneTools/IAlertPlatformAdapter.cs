namespace PaperPlaneTools
{
    using System;

    // Event handling and UI display implemenatation
    public interface IAlertPlatformAdapter
    {
        void SetOnDismiss(Action action);
        void Show(Alert alert);
        void Dismiss();
        /// <summary>
        /// Platform events reach the adapter as name and string value pairs.
        /// </summary>
        void HandleEvent(string name, string value);
    }
}
