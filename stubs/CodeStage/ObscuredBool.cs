// Stand-in for CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit): ObscuredBool keeps its value (no memory
// obfuscation is needed here) and converts to and from bool. Written for this project.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    [System.Serializable]
    public struct ObscuredBool
    {
        bool value;

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { value = value }; }
        public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }
        public override string ToString() { return value.ToString(); }
    }
}
