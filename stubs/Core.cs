// Stand-in for the platform core (namespaces Welririx, Welririx.Core and Welririx.Core.ServerApplication):
// results, conversions, local strings and the server application services the module calls.
using System;
using System.Globalization;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx
{
    public static class ServerApplication
    {
        private static readonly LocalStrings strings = new LocalStrings();

        public static LocalStrings Strings { get { return strings; } }

        /// <summary>Service components (e.g. IAssetList) come from the component store like any other.</summary>
        public static T Resolve<T>()
        {
            return Store.New<T>();
        }

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }
    }

    public static class CommonConstants
    {
        public static class LayerGroupTypes
        {
            public static object VEH { get { return "VEH"; } }
        }
    }
}

namespace Welririx.Core.ServerApplication
{
    public static class Strings
    {
        public static string LoadLocalString(string id, object owner)
        {
            return global::Welririx.ServerApplication.Strings.LoadLocalString(id, owner);
        }
    }
}

namespace Welririx.Core
{
    /// <summary>
    /// Success and Information share one value: a plain success is reported as either.
    /// </summary>
    public enum ResultSeverity
    {
        Success = 0,
        Information = 0,
        Error = 2
    }

    public class Result
    {
        private readonly bool noDataFound;

        public Result(long code, ResultSeverity severity, string description)
            : this(null, code, severity, description, null)
        {
        }

        public Result(long code, ResultSeverity severity, string description, Exception exception)
            : this(null, code, severity, description, exception)
        {
        }

        public Result(object source, long code, ResultSeverity severity, string description, Exception exception)
            : this(code, severity, description, exception, false)
        {
        }

        private Result(long code, ResultSeverity severity, string description, Exception exception, bool noData)
        {
            Code = code;
            Severity = severity;
            Description = exception == null ? description : description + ": " + exception.Message;
            noDataFound = noData;
        }

        public static Result Success { get { return new Result(0, ResultSeverity.Success, "", null, false); } }

        /// <summary>A load that finds nothing: not a failure, but callers can tell.</summary>
        public static Result NoDataFound { get { return new Result(1, ResultSeverity.Information, "No data found", null, true); } }

        internal static Result Error(string description)
        {
            return new Result(2, ResultSeverity.Error, description, null, false);
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public bool IsSuccess { get { return Severity != ResultSeverity.Error; } }
        public bool IsNoDataFound { get { return noDataFound; } }

        /// <summary>The first failure wins; among successes a notable one (no data) is kept.</summary>
        public static Result operator +(Result left, Result right)
        {
            if (left == null) return right;
            if (right == null) return left;
            if (!left.IsSuccess) return left;
            if (!right.IsSuccess) return right;
            return left.IsNoDataFound || left.Code != 0 ? left : right;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    public static class Converter
    {
        public static int CastToInt(object value)
        {
            if (value == null || value is DBNull) return 0;
            if (value is Enum) return Convert.ToInt32(value);
            string s = value as string;
            if (s != null)
            {
                double d;
                return double.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static string CastToString(object value)
        {
            return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static double CastToDouble(object value)
        {
            if (value == null || value is DBNull) return 0;
            string s = value as string;
            if (s != null)
            {
                double d;
                return double.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static decimal ConvertToDecimal(object value)
        {
            return (decimal)CastToDouble(value);
        }
    }

    public static class DateUtils
    {
        /// <summary>Fills days with the count calendar days from start + offset.</summary>
        public static Result GetDays(ref DateTime[] days, DateTime start, int offset, int count, bool flag1, bool flag2, bool flag3, CurrentUserInfo user)
        {
            days = new DateTime[Math.Max(count, 0)];
            for (int i = 0; i < days.Length; i++)
            {
                days[i] = start.Date.AddDays(offset + i);
            }
            return Result.Success;
        }
    }

    /// <summary>The local strings of a type: its embedded .resx, keyed by the type's full name.</summary>
    public class LocalStrings
    {
        public Result LoadLocalString(ref string value, object owner, string id, params string[] args)
        {
            value = Load(owner is Type ? (Type)owner : Store.TypeOf(owner), id, args);
            return Result.Success;
        }

        public string LoadLocalString(string id, object owner)
        {
            return Load(owner is Type ? (Type)owner : Store.TypeOf(owner), id, null);
        }

        internal static string Load(Type owner, string id, string[] args)
        {
            string text = null;
            for (Type t = owner; t != null && text == null; t = t.BaseType)
            {
                try
                {
                    text = new ResourceManager(t.FullName, t.Assembly).GetString(id, CultureInfo.InvariantCulture);
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            if (text == null) return id;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
