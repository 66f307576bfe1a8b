/*
 * Sale dynamic data extended with a description reference.
 */
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Rings.Sales
{
    public class RingsSaleDynamicModel : SaleDynamicModel
    {
        public string sale_description;
    }
}
