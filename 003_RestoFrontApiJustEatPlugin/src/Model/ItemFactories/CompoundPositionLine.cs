/*
 * Turns a compound, possibly half-and-half, order item into item lines. It yields the common
 * modifiers first, then the primary component's modifiers, then one line for the compound item
 * itself. Because the method is an iterator, nothing is read from the order until the sequence is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;

namespace Resto.Front.Api.JustEatPlugin.Model.ItemFactories
{
    internal class CompoundPositionLine : ItemList
    {
        private CompoundPositionLine(string id, string name, int quantity, Barcode barcode) : base(id, name, quantity, barcode)
        {
        }

        internal static IEnumerable<ItemList> FromOrderRootItem(IOrderCompoundItem compoundItem, string barcodeType)
        {
            IOrderCompoundItemComponent primaryComponent = compoundItem.PrimaryComponent;

            IOrderCompoundItemComponent secondaryComponent = compoundItem.SecondaryComponent;

            // Starts empty so that the optional common-modifier lines and then the primary
            // component's modifiers can be chained on with Concat.
            IEnumerable<ItemList> itemList = new ItemList[] { };

            if (compoundItem.CommonModifiers.Count > 0)
            {
                itemList = itemList.Concat(ModifierPositionLine.FromOrderRootItem(compoundItem.CommonModifiers, barcodeType));
            }

            // A half-and-half item counts each half as half the amount, so 2 becomes 1; the
            // quantity below rounds up, so an amount of 1 stays 1.
            decimal amount = (secondaryComponent != null) ? compoundItem.Amount * 0.5m : compoundItem.Amount;

            var subItemList = ModifierPositionLine.FromOrderRootItem(primaryComponent.Modifiers, barcodeType);

            itemList = itemList.Concat(subItemList);

            foreach (ItemList item in itemList)
            {
                yield return item;
            }

            // The barcode and the name both come from the primary component.
            Barcode barcode = Barcode.Create(barcodeType, primaryComponent.Product?.FastCode ?? string.Empty);

            // With a secondary component and an amount of 3, amount becomes 1.5 and
            // decimal.Ceiling makes the quantity 2. The line takes the compound item's id. A
            // missing product gives the name Default and an empty barcode value.
            yield return new CompoundPositionLine(compoundItem.Id.ToString(), primaryComponent.Product?.Name ?? "Default", (int)decimal.Ceiling(amount), barcode);
        }
    }
}
