/*
 * Callback asked whether validation errors should currently be shown.
 */
namespace Sollavo.Infrastructure.UI
{
    public delegate bool ShouldDisplayValidationErrors();
}
