// Stand-in for Unity's colliders, asset bundles and URL escaping (Unity engine): a collider knows its world bounds;
// no bundle is ever loaded here (the cache is always ready). Written for this project.
using System;
using System.Net;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var result = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    result.Encapsulate(transform.TransformPoint(corner));
                }
                return result;
            }
        }
    }

    public class AssetBundle : Object
    {
        public string[] GetAllAssetNames() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public struct Hash128
    {
        readonly string hex;
        Hash128(string hex) { this.hex = hex; }
        public static Hash128 Parse(string hashString) { return new Hash128((hashString ?? "").ToLowerInvariant().PadRight(32, '0').Substring(0, 32)); }
        public bool isValid { get { return hex != null && hex.Trim('0').Length > 0; } }
        public override string ToString() { return hex ?? new string('0', 32); }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
