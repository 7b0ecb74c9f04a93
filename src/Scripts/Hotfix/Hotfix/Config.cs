/*
 * Names the one YooAsset package in which Program creates and fills UI prefabs.
 */
namespace GM_Bridge
{
    public static class Config
    {
        // YooAsset资源包名
        public const string PackageName = "DefaultPackage";
    }
}
