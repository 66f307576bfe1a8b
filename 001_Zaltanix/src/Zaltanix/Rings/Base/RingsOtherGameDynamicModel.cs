/*
 * Subclass of RingsGameDynamicModel that adds no members of its own.
 */
using Zaltanix.Rings.Calls.Arena;
using zaltanix.corebase.user;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Base
{
    public class RingsOtherGameDynamicModel : RingsGameDynamicModel
    {

    }
}
