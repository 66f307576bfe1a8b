/*
 * A model that holds an id and a text string, usable wherever an IModel is expected.
 */
using Zaltanix.Frameworks.MVC;

namespace zaltanix.game
{
    public class LevelData : IModel
    {
        public string text;

        public string Id { get; set; }
    }
}
