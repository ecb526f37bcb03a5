/*
 * Supplies a client ID string on demand and takes no arguments.
 */
namespace Sollavo.Brasaren.Updating.SmartFeatures
{
    public delegate string SmartFeatureClientIdDelegate();
}
