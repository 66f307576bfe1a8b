/*
 * Wraps a sale's dynamic data, its in-app product and its description. Most properties read
 * straight through to Data, so AssociateWith must run before any of them are used.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using zaltanix.taskmanager;
using Zaltanix.Rings.InApp;
using Zaltanix.Rings.Notification;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Systems.RingsSalesSystem;
using Zaltanix.Rings.Resource;
using zaltanix;

namespace Zaltanix.Rings.Sales
{
    public class RingsSale : IRingsSale
    {
    
        /// <summary>
        /// Reads and writes the id stored on Data, not a copy.
        /// </summary>
        public string Id
        {
            get
            {
                return Data.id;
            }
            set
            {
                Data.id = value;
            }
        }

        public SaleDynamicModel Data { get; private set; }
        /// <summary>
        /// A direct cast, so reading it throws InvalidCastException if Data is a different
        /// SaleDynamicModel.
        /// </summary>
        public RingsSaleDynamicModel RingsSaleData {
            get
            {
                return (RingsSaleDynamicModel)Data;
            }
            set
            {
                Data = value;
            }
        }
        
        public string InAppId => Data.in_app;

        public InAppStaticModel InApp { get; set; }
        
        public int StartTime => Data.start_time;

        public int EndTime => Data.end_time;

        /// <summary>
        /// Needs InApp to be set first. Otherwise reading it throws a NullReferenceException.
        /// </summary>
        public float Price => InApp.pseudoprice;

        /// <summary>
        /// Virtual, so subclasses can extend how data is attached.
        /// </summary>
        public virtual void AssociateWith(SaleDynamicModel data)
        {
            Data = data;
        }

        public RingsSaleDescriptionStaticModel Description { get; set; }

        public List<SaleItemData> saleItems{ get; set; }
    }
}
