/*
 * Turns a form master id into its string form.
 */
namespace Sollavo.Runtime.Structure.Forms.Masters
{
  public interface IFormMasterIdFormatter
  {
    string Format(FormMasterId id);
  }
}
