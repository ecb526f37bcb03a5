/*
 * Names which stored version of a master to use: latest, original or patches.
 */
namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public enum MasterType
    {
        Latest,

        Original,

        Patches
    }
}
