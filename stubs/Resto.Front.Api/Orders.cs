// Stand-in for the Front host's plug-in API (Resto.Front.Api): delivery orders and payments, the
// members the courier plug-in reads. The host stand-in (stubs/FrontHost) implements them.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Orders
{
    public interface IDeliveryOrder
    {
        Guid Id { get; }
        int Number { get; }
        decimal FullSum { get; }
        string Comment { get; }
        IUser Courier { get; }
        IClient Client { get; }
        IAddress Address { get; }
        IReadOnlyList<IGuest> Guests { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IOrderServiceItem> Services { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
    }

    public interface IGuest { string Name { get; } }
    public interface IClient { IReadOnlyList<IContact> Emails { get; } IReadOnlyList<IContact> Phones { get; } DateTime? BirthDate { get; } }
    public interface IContact { string Value { get; } }
    public interface IAddress { string Line1 { get; } IStreet Street { get; } double? Latitude { get; } double? Longitude { get; } }
    public interface IStreet { ICity City { get; } }
    public interface ICity { string Name { get; } }
    public interface IProduct { string Name { get; } string FastCode { get; } }

    public interface IOrderRootItem { Guid Id { get; } decimal Amount { get; } }
    public interface IOrderProductItem : IOrderRootItem { IProduct Product { get; } IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; } }
    public interface IOrderCompoundItem : IOrderRootItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }
    public interface IOrderCompoundItemComponent { IProduct Product { get; } IReadOnlyList<IOrderModifierItem> Modifiers { get; } }
    public interface IOrderModifierItem { Guid Id { get; } IProduct Product { get; } decimal Amount { get; } bool Deleted { get; } }
    public interface IOrderServiceItem { Guid Id { get; } string ServiceCustomName { get; } }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum PaymentTypeKind { Cash, Card, Credit, External }
    public interface IPaymentType { PaymentTypeKind Kind { get; } }
    public interface IPaymentItem { IPaymentType Type { get; } decimal Sum { get; } }
}
