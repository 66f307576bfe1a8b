// Stand-in for haxe.root.Array (the Haxe C# runtime's array, used by the Haxe-generated building logic): a fixed
// list of values made from a .NET array, read by length and index. Written for this project.
namespace haxe.root
{
    public class Array
    {
        readonly object[] items;

        public Array(System.Array native)
        {
            items = new object[native.Length];
            native.CopyTo(items, 0);
        }

        public int length { get { return items.Length; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
    }
}
