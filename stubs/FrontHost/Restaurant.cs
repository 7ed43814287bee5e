// Stand-in for the Front host's restaurant and operations: an in-memory restaurant read from JSON,
// implementing the API members the plug-ins call. Messages and log lines go to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Resto.Front.Api;
using Resto.Front.Api.Data.Cafe;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace FrontHost
{
    public class Restaurant : IRestaurant, ICurrencySettings, ITerminalSettings
    {
        public bool UsePersonalRoles { get; set; }
        public int DecimalDigits { get; set; } = 2;
        public bool IsMainTerminal { get; set; } = true;
        public int LastCafeSessionNumber { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<PointOfSale> PointsOfSale { get; set; } = new List<PointOfSale>();
        public List<DeliveryOrder> DeliveryOrders { get; set; } = new List<DeliveryOrder>();

        [JsonIgnore] public ICurrencySettings Currency => this;
        [JsonIgnore] public NumberFormatInfo FormatInfo => new NumberFormatInfo { NumberDecimalDigits = DecimalDigits };

        /// <summary>API interfaces in the JSON are read into this host's classes that implement them.</summary>
        private class HostTypes : DefaultContractResolver
        {
            public override JsonContract ResolveContract(Type type) => base.ResolveContract(type.IsInterface && type.Namespace.StartsWith("Resto.Front.Api")
                ? typeof(HostTypes).Assembly.GetTypes().Single(t => t.IsClass && type.IsAssignableFrom(t)) : type);
        }

        public static Restaurant Load(string json)
        {
            var restaurant = JsonConvert.DeserializeObject<Restaurant>(json, new JsonSerializerSettings { ContractResolver = new HostTypes() });
            foreach (var pos in restaurant.PointsOfSale.Where(p => p.CafeSession != null))
                pos.CafeSession.CashRegister = pos.CashRegister;
            return restaurant;
        }
    }

    public class User : IUser
    {
        public string Name { get; set; }
        public string Pin { get; set; }
        public bool IsSessionOpen { get; set; }
        public List<string> Permissions { get; set; } = new List<string>();
        public List<Role> Roles { get; set; } = new List<Role>();
    }

    public class Role : IRole
    {
        public string Name { get; set; }
        public List<string> Permissions { get; set; } = new List<string>();
    }

    public class Credentials : ICredentials { public User User { get; set; } }
    public class CashRegister : ICashRegister { public string Name { get; set; } }
    public class PointOfSale : IPointOfSale { public ICashRegister CashRegister { get; set; } public CafeSession CafeSession { get; set; } }

    public class CafeSession : ICafeSession
    {
        [JsonIgnore] public ICashRegister CashRegister { get; set; }
        public int Number { get; set; }
        public DateTime OpenTime { get; set; }
    }

    public class DeliveryOrder : IDeliveryOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public decimal FullSum { get; set; }
        public string Comment { get; set; }
        public IUser Courier { get; set; }
        public IClient Client { get; set; }
        public IAddress Address { get; set; }
        public IReadOnlyList<IGuest> Guests { get; set; } = new List<IGuest>();
        public List<ProductItem> Products { get; set; } = new List<ProductItem>();
        public List<CompoundItem> Compounds { get; set; } = new List<CompoundItem>();
        public IReadOnlyList<IOrderServiceItem> Services { get; set; } = new List<IOrderServiceItem>();
        public IReadOnlyList<IPaymentItem> Payments { get; set; } = new List<IPaymentItem>();
        public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        [JsonIgnore] public IReadOnlyList<IOrderRootItem> Items => Products.Concat<IOrderRootItem>(Compounds).ToList();
    }

    public class Guest : IGuest { public string Name { get; set; } }
    public class Contact : IContact { public string Value { get; set; } }
    public class City : ICity { public string Name { get; set; } }
    public class Street : IStreet { public ICity City { get; set; } }
    public class Product : IProduct { public string Name { get; set; } public string FastCode { get; set; } }
    public class PaymentType : IPaymentType { public PaymentTypeKind Kind { get; set; } }
    public class PaymentItem : IPaymentItem { public IPaymentType Type { get; set; } public decimal Sum { get; set; } }

    public class Client : IClient
    {
        public IReadOnlyList<IContact> Emails { get; set; } = new List<IContact>();
        public IReadOnlyList<IContact> Phones { get; set; } = new List<IContact>();
        public DateTime? BirthDate { get; set; }
    }

    public class Address : IAddress
    {
        public string Line1 { get; set; }
        public IStreet Street { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    public class ProductItem : IOrderProductItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public decimal Amount { get; set; } = 1;
        public IProduct Product { get; set; }
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; set; } = new List<IOrderModifierItem>();
    }

    public class CompoundItem : IOrderCompoundItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public decimal Amount { get; set; } = 1;
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IOrderCompoundItemComponent SecondaryComponent { get; set; }
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; set; } = new List<IOrderModifierItem>();
    }

    public class CompoundComponent : IOrderCompoundItemComponent
    {
        public IProduct Product { get; set; }
        public IReadOnlyList<IOrderModifierItem> Modifiers { get; set; } = new List<IOrderModifierItem>();
    }

    public class ModifierItem : IOrderModifierItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public IProduct Product { get; set; }
        public decimal Amount { get; set; } = 1;
        public bool Deleted { get; set; }
    }

    public class ServiceItem : IOrderServiceItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string ServiceCustomName { get; set; }
    }

    public class SubmittedEntities : ISubmittedEntities { }

    /// <summary>The host's operations, log and pop-ups over one restaurant.</summary>
    public class Operations : IOperationService, ILog, IViewManager, IReceiptPrinter
    {
        private readonly List<(string caption, Action<(IViewManager, IReceiptPrinter)> callback)> menuButtons = new List<(string, Action<(IViewManager, IReceiptPrinter)>)>();
        private readonly List<(string caption, Action<(IDeliveryOrder, IOperationService, IViewManager)> callback)> orderButtons = new List<(string, Action<(IDeliveryOrder, IOperationService, IViewManager)>)>();

        public Operations(Restaurant restaurant) => Restaurant = restaurant;

        public Restaurant Restaurant { get; }

        /// <summary>Answers the host's pop-ups; the console host reads them from standard input.</summary>
        public Func<string, bool> Answer { get; set; } = question =>
        {
            Console.WriteLine($"[POPUP] {question} (y/n)");
            return Console.ReadLine()?.Trim().ToLowerInvariant() == "y";
        };

        public List<string> Lines { get; } = new List<string>();

        private void Write(string line)
        {
            lock (Lines)
                Lines.Add(line);
            Console.WriteLine(line);
        }

        public void Command(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 1 && words[0] == "menu")
                    PressMenuButton(string.Join(" ", words.Skip(1)));
                else if (words.Length > 2 && words[0] == "order")
                    PressOrderButton(string.Join(" ", words.Skip(1).Take(words.Length - 2)), int.Parse(words.Last()));
                else if (line == "state")
                    Console.WriteLine(JsonConvert.SerializeObject(Restaurant, Formatting.Indented));
                else if (line.Length > 0)
                    Console.WriteLine("Commands: menu <caption> | order <caption> <number> | state | quit");
            }
            catch (Exception ex)
            {
                Write("[HOST] " + ex.Message);
            }
        }

        public void PressMenuButton(string caption) =>
            menuButtons.First(b => b.caption == caption).callback((this, this));

        public void PressOrderButton(string caption, int orderNumber) =>
            orderButtons.First(b => b.caption == caption).callback((Restaurant.DeliveryOrders.First(o => o.Number == orderNumber), this, this));

        private class Removal : IDisposable
        {
            private readonly Action remove;
            public Removal(Action remove) => this.remove = remove;
            public void Dispose() => remove();
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            var button = (caption, callback);
            menuButtons.Add(button);
            return new Removal(() => menuButtons.Remove(button));
        }

        public IDisposable AddButtonToDeliveryOrderScreen(string caption, Action<(IDeliveryOrder order, IOperationService os, IViewManager vm)> callback)
        {
            var button = (caption, callback);
            orderButtons.Add(button);
            return new Removal(() => orderButtons.Remove(button));
        }

        public IRestaurant GetHostRestaurant() => Restaurant;
        public ITerminalSettings GetHostTerminalSettings() => Restaurant;
        public IEnumerable<IPointOfSale> GetHostTerminalPointsOfSale() => Restaurant.PointsOfSale;

        public ICredentials AuthenticateByPin(string pin) =>
            new Credentials { User = Restaurant.Users.FirstOrDefault(u => u.Pin == pin) ?? throw new AuthenticationException("Wrong PIN.") };

        public IUser GetUser(ICredentials credentials) => ((Credentials)credentials).User;
        public IReadOnlyList<IRole> GetUserRoles(IUser user) => ((User)user).Roles;

        public bool OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            ((User)user).IsSessionOpen = true;
            Write($"[HOST] Personal session of {user.Name} opened by {GetUser(credentials).Name} with role {role?.Name ?? "none"}.");
            return true;
        }

        /// <summary>With a role the role's permissions count, else the user's own.</summary>
        public bool CheckPermission(IUser user, string permissionCode, IRole role) =>
            (role == null ? ((User)user).Permissions : ((Role)role).Permissions).Contains(permissionCode);

        public ICafeSession TryGetCafeSessionByCashRegister(ICashRegister cashRegister) =>
            Restaurant.PointsOfSale.First(p => p.CashRegister == cashRegister).CafeSession;

        public ICafeSession OpenCafeSession(ICredentials credentials)
        {
            CafeSession session = null;
            lock (Restaurant)
                foreach (var pos in Restaurant.PointsOfSale.Where(p => p.CafeSession == null))
                {
                    pos.CafeSession = session = new CafeSession { CashRegister = pos.CashRegister, Number = ++Restaurant.LastCafeSessionNumber, OpenTime = DateTime.Now };
                    Write($"[HOST] Cafe session {session.Number} opened on {pos.CashRegister.Name} by {GetUser(credentials).Name}.");
                }
            return session;
        }

        public string GetOrderData(IDeliveryOrder order, string key) => ((DeliveryOrder)order).Data.TryGetValue(key, out var value) ? value : null;

        public void SetOrderData(IDeliveryOrder order, string key, string value, ICredentials credentials)
        {
            ((DeliveryOrder)order).Data[key] = value;
            Write($"[HOST] Order {order.Number} data {key} = {value}, by {GetUser(credentials).Name}.");
        }

        /// <summary>
        /// The edit session is ignored in this stub: no order changes and only a log line is
        /// written, while the Front host applies the session's edits.
        /// </summary>
        public ISubmittedEntities SubmitChanges(IEditSession session, ICredentials credentials)
        {
            Write($"[HOST] Changes submitted by {GetUser(credentials).Name}.");
            return new SubmittedEntities();
        }

        public void AddNotificationMessage(string message, string source) => Write($"[NOTIFICATION] ({source}) {message}");
        public void AddWarningMessage(string message, string source) => Write($"[WARNING] ({source}) {message}");
        public void AddErrorMessage(string message, string source) => Write($"[ERROR MESSAGE] ({source}) {message}");
        public void Info(string message) => Write("[INFO] " + message);
        public void Warn(string message) => Write("[WARN] " + message);
        public void Error(string message) => Write("[ERROR] " + message);
        public void Error(string message, Exception exception) => Write($"[ERROR] {message} {exception?.GetType().Name}: {exception?.Message}");
        public bool ShowOkCancelPopup(string title, string message) => Answer($"{title}: {message}");
    }
}
