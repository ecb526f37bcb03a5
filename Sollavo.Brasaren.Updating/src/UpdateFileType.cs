/*
 * Tells whether an update file is a patch or a form.
 */
namespace Sollavo.Brasaren.Updating
{
    public enum UpdateFileType
    {
        Patch,

        Form
    }
}
