/*
 * Zenject factory that creates IRingsSale instances through the container.
 */
using Zenject;

namespace Zaltanix.Rings.Sales
{
    public class RingsSaleFactory : Factory<IRingsSale>
    {
    }
}
