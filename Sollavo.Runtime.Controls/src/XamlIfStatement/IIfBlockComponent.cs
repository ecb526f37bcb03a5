/*
 * Declares a single validation contract comparing untyped before and after values.
 */
namespace Sollavo.Runtime.Controls.XamlIfStatement
{
    public interface IIfBlockComponent
    {
        void Validate(object before, object after);
    }
}
