/*
 * Turns a plain product order item into item lines: its non-deleted assigned modifiers first, then
 * one line for the product itself.
 */
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;

namespace Resto.Front.Api.JustEatPlugin.Model.ItemFactories
{
    internal class OrderProductItem : ItemList
    {
        private OrderProductItem(string itemId, string name, int quantity, Barcode barcode) : base(itemId, name, quantity, barcode)
        {
        }

        internal static IEnumerable<ItemList> FromOrderRootItem(IOrderProductItem productItem, string barcodeType)
        {
            IEnumerable<ItemList> itemList = ModifierPositionLine.FromOrderRootItem(productItem.AssignedModifiers, barcodeType);

            foreach (ItemList item in itemList)
            {
                yield return item;
            }

            Barcode barcode = Barcode.Create(barcodeType, productItem.Product.FastCode);

            // Product is read directly here, so it must be non-null. The amount is truncated
            // rather than rounded up, so 1.9 becomes a quantity of 1.
            yield return new OrderProductItem(productItem.Id.ToString(), productItem.Product.Name, (int)productItem.Amount, barcode);
        }
    }
}
