// Stand-in for the product's asset-type modules (namespaces Welririx.AssetManagement.Fleet, .IndWaste,
// .Park, .Plant, .Railway, .Reservoir, .Roadway, .Sewer, .Storm, .Street, .UsageArea, .Water): the
// components of their assets that the module reads.
using System;
using Welririx.Core;

namespace Welririx.AssetManagement.Fleet
{
    public interface IFleetEquipment
    {
        int AssetKey { get; set; }
        string ID { set; }
        bool IsLoaded { get; }
        double TotalUsage { get; set; }
        IUnitType UnitType { get; }
        object SystemLicense { get; }
        TotalUsageSourceType TotalUsageSourceType { set; }
        int TotalUsageSource { set; }
        Result LoadByKey();
        Result LoadByID();
        Result Update(DateTime usageDate);
    }

    public interface IVehicle
    {
        int AssetKey { get; set; }
        string ID { set; }
        bool IsLoaded { get; }
        double TotalUsage { get; set; }
        IUnitType UnitType { get; }
        object SystemLicense { get; }
        TotalUsageSourceType TotalUsageSourceType { set; }
        int TotalUsageSource { set; }
        Result LoadByKey();
        Result LoadByID();
        void Update(DateTime usageDate);
    }
}

namespace Welririx.AssetManagement.IndWaste
{
    public interface IIndWasteMain
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string PipeLengthUOM { get; }
        double PipeLength { get; }
        void LoadByKey();
    }

    public interface IIndWasteMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }

    public interface IIndWasteServiceLine
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Park
{
    public interface IPark
    {
        int AssetKey { get; set; }
        string ID { get; }
        string AreaSizeUnitOfMeasure { get; }
        double AreaSize { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Plant
{
    public interface IPlantEquipment
    {
        int AssetKey { get; set; }
        string ID { set; }
        bool IsLoaded { get; }
        double TotalUsage { get; set; }
        IUnitType UnitType { get; }
        object SystemLicense { get; }
        TotalUsageSourceType TotalUsageSourceType { set; }
        int TotalUsageSource { set; }
        Result LoadByKey();
        Result LoadByID();
        Result Update(DateTime usageDate);
    }

    public interface IPlantMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Railway
{
    public interface IRailAppurtenance
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string AreaSizeUOM { get; }
        double AreaSize { get; }
        void LoadByKey();
    }

    public interface IRailBridge
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string DeckWidthUOM { get; }
        double DeckWidth { get; }
        void LoadByKey();
    }

    public interface IRailSegment
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Reservoir
{
    public interface IReservoirEmbankment
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }

    public interface IReservoirMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Roadway
{
    public interface IRoadway
    {
        int AssetKey { get; set; }
        string ID { get; }
        void LoadByKey();
    }

    public interface IRoadwayServiceInspection
    {
        int InspectionNumber { set; }
        double LinearFromFeet { get; }
        double LinearToFeet { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Sewer
{
    public interface ISewerMain
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string PipeLengthUOM { get; }
        double PipeLength { get; }
        void LoadByKey();
    }

    public interface ISewerMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }

    public interface ISewerServiceLine
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Storm
{
    public interface IStormChannel
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }

    public interface IStormLevee
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }

    public interface IStormMain
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string PipeLengthUOM { get; }
        double PipeLength { get; }
        void LoadByKey();
    }

    public interface IStormMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }

    public interface IStormServiceLine
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Street
{
    public interface IBridge
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string DeckWidthUOM { get; }
        double DeckWidth { get; }
        void LoadByKey();
    }

    public interface ICulvert
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }

    public interface ILandscape
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUnitOfMeasure { get; }
        double Length { get; }
        string AreaSizeUnitOfMeasure { get; }
        double AreaSize { get; }
        void LoadByKey();
    }

    public interface ISidewalk
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }

    public interface IStreetAppurtenance
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string AreaSizeUOM { get; }
        double AreaSize { get; }
        void LoadByKey();
    }

    public interface IStreetSegment
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string LengthUOM { get; }
        double Length { get; }
        string SurfaceWidthUOM { get; }
        double SurfaceWidth { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.UsageArea
{
    public interface IUsageArea
    {
        int AssetKey { get; set; }
        string ID { get; }
        string AreaSizeUnitOfMeasure { get; }
        double AreaSize { get; }
        void LoadByKey();
    }
}

namespace Welririx.AssetManagement.Water
{
    public interface IWaterMain
    {
        int AssetKey { get; set; }
        IAsset Asset { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }

    public interface IWaterMiscellaneous
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        string WidthUOM { get; }
        double Width { get; }
        void LoadByKey();
    }

    public interface IWaterServiceLine
    {
        int AssetKey { get; set; }
        string ID { get; }
        string LengthUOM { get; }
        double Length { get; }
        void LoadByKey();
    }
}
