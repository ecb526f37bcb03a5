namespace Sollavo.Runtime.Structure.Forms.Common
{
    public enum FormAvailability
    {
        /// <summary>Form not installed; cannot be installed till the command is executed.</summary>
        Unavailable,

        /// <summary>
        /// Form is not installed, but does exist and can be added.
        /// </summary>
        AvailableNow,

        /// <summary>True if form is installed.</summary>
        Installed,

        /// <summary>
        /// True if form is installed, but is deprecated; to do something, the update command is enabled and the form will be updated.
        /// </summary>
        HasUpdate,
    }

    public static class FormAvailabilityExtensions
    {
        /// <summary>
        /// HasUpdate counts as installed because the form is present and only out of date.
        /// </summary>
        public static bool HasBeenInstalled(this FormAvailability availability)
        {
            return availability == FormAvailability.HasUpdate || availability == FormAvailability.Installed;
        }
    }
}
