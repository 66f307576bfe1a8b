/*
 * Declares an internal class, StatisticController, that has no members.
 */
namespace Zaltanix.Rings.Base
{
    class StatisticController
    {
    }
}
