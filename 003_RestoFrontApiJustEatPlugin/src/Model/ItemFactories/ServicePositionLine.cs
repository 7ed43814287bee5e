/*
 * Turns a service order item into one item line named by its custom service name, with a quantity
 * of 1 and an empty barcode value.
 */
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;

namespace Resto.Front.Api.JustEatPlugin.Model.ItemFactories
{
    internal class ServicePositionLine : ItemList
    {
        private ServicePositionLine(IOrderServiceItem serviceItem, string barcodeType) : base(serviceItem.Id.ToString(), serviceItem.ServiceCustomName, 1, Barcode.Create(barcodeType, string.Empty))
        {
        }

        /// <summary>
        /// Returns a one-element sequence, the same shape the other factories return.
        /// </summary>
        internal static IEnumerable<ItemList> FromOrderRootItem(IOrderServiceItem orderService, string barcodeType)
        {
            yield return new ServicePositionLine(orderService, barcodeType);
        }
    }
}
