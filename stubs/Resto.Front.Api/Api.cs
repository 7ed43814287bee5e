// Stand-in for the Front host's plug-in API (Resto.Front.Api): the members the plug-ins call, as
// interfaces and data types only. The host stand-in (stubs/FrontHost) implements them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Resto.Front.Api.Data.Cafe;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>Set by the host before it creates a plug-in.</summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static ILog Log { get; set; }
    }

    public interface IFrontPlugin : IDisposable { }

    public interface IReceiptPrinter { }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback);
        IDisposable AddButtonToDeliveryOrderScreen(string caption, Action<(IDeliveryOrder order, IOperationService os, IViewManager vm)> callback);
        IRestaurant GetHostRestaurant();
        ITerminalSettings GetHostTerminalSettings();
        IEnumerable<IPointOfSale> GetHostTerminalPointsOfSale();
        ICredentials AuthenticateByPin(string pin);
        IUser GetUser(ICredentials credentials);
        IReadOnlyList<IRole> GetUserRoles(IUser user);
        bool OpenPersonalSession(ICredentials credentials, IRole role, IUser user);
        bool CheckPermission(IUser user, string permissionCode, IRole role);
        ICafeSession TryGetCafeSessionByCashRegister(ICashRegister cashRegister);
        ICafeSession OpenCafeSession(ICredentials credentials);
        string GetOrderData(IDeliveryOrder order, string key);
        void SetOrderData(IDeliveryOrder order, string key, string value, ICredentials credentials);
        void AddNotificationMessage(string message, string source);
        void AddWarningMessage(string message, string source);
        void AddErrorMessage(string message, string source);
        ISubmittedEntities SubmitChanges(IEditSession session, ICredentials credentials);
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        bool ShowOkCancelPopup(string title, string message);
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;
        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute { }
}

namespace Resto.Front.Api.Exceptions
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
    }
}

namespace Resto.Front.Api.Editors
{
    public interface IEditSession { }
    public interface ISubmittedEntities { }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials { }
    public interface IUser { string Name { get; } bool IsSessionOpen { get; } }
    public interface IRole { string Name { get; } }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface IRestaurant { bool UsePersonalRoles { get; } ICurrencySettings Currency { get; } }
    public interface ICurrencySettings { NumberFormatInfo FormatInfo { get; } }
    public interface ITerminalSettings { bool IsMainTerminal { get; } }
    public interface IPointOfSale { ICashRegister CashRegister { get; } }
    public interface ICashRegister { string Name { get; } }
}

namespace Resto.Front.Api.Data.Cafe
{
    public interface ICafeSession { ICashRegister CashRegister { get; } int Number { get; } DateTime OpenTime { get; } }
}
