/*
 * Turns an order's modifier list into item lines, skipping modifiers marked Deleted and yielding
 * one line for each remaining modifier in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;

namespace Resto.Front.Api.JustEatPlugin.Model.ItemFactories
{
    internal class ModifierPositionLine : ItemList
    {
        /// <summary>
        /// The amount is cast to int, which drops any fraction, so 2.5 gives 2. A null product
        /// gives an empty name and an empty barcode value.
        /// </summary>
        private ModifierPositionLine(IOrderModifierItem orderModifierItem, string barcodeType) : base(orderModifierItem.Id.ToString(), orderModifierItem.Product?.Name ?? string.Empty,
            (int)orderModifierItem.Amount, Barcode.Create(barcodeType, orderModifierItem.Product?.FastCode ?? string.Empty))
        {
        }

        internal static IEnumerable<ItemList> FromOrderRootItem(IReadOnlyList<IOrderModifierItem> orderModifiers, string barcodeType)
        {
            foreach (IOrderModifierItem item in orderModifiers.Where(modifierItem => !modifierItem.Deleted))
            {
                yield return new ModifierPositionLine(item, barcodeType);
            }
        }
    }
}
