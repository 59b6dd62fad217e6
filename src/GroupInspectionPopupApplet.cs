/*
 * Search applet for the group inspection popup that keeps an asset type and a group inspection
 * number. The InitView overloads set both values, and a value left out defaults to 1. The state
 * overrides save, restore and clear them under the keys "AssetType" and "GroupInspNum".
 * InitialLoad fills the asset type drop-down with purchased asset types plus a blank item,
 * preselects the stored type, prefills the group number box, and then runs the base load.
 */
using System.Collections.Generic;
using Welririx.Core.Search;
using Welririx.Core;
using Welririx.Core.ApplicationServices;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.AssetManagement
{
    public class GroupInspectionPopupApplet : SearchApplet
    {
        /// <summary>
        /// 1 acts as "not set": InitialLoad only applies values greater than 1.
        /// </summary>
        private int _AssetType = 1;
        private int _GroupInspNum = 1;
        #region Functions

        protected override string PageUrl
        {
            get
            {
                // Each InitView overload passes this path to the base InitView.
                return PagePath + "/GroupInspectionPopup.ascx";
            }
        }

        public Result InitView(object AssetType, object GroupInspNum)
        {
            Result result = base.InitView(true, false, this.PageUrl);
            // Whatever CastToInt returns is stored; for example, 5 later preselects "5", while 1
            // leaves the selection blank.
            _AssetType = Converter.CastToInt(AssetType);
            _GroupInspNum = Converter.CastToInt(GroupInspNum);
            return result;
        }

        public override Result InitView(object AssetType)
        {
            Result result = base.InitView(true, false, this.PageUrl);
            _AssetType = Converter.CastToInt(AssetType);
            _GroupInspNum = 1;
            return result;
        }

        public override Result InitView()
        {
            Result result = base.InitView(true, false, this.PageUrl);
            _AssetType = 1;
            _GroupInspNum = 1;
            return result;
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            // These keys must match the ones read in RetrieveStateSettings and cleared in
            // CleanUpStateSettings.
            this.SaveStateValue("AssetType", _AssetType);
            this.SaveStateValue("GroupInspNum", _GroupInspNum);
        }

        protected override Result RetrieveStateSettings()
        {
            _AssetType = (int)GetStateValue("AssetType");
            _GroupInspNum = (int)GetStateValue("GroupInspNum");
            return base.RetrieveStateSettings();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("AssetType");
            this.ClearStateValue("GroupInspNum");
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // If no control with this ID is found, or it is not a DropDownBox, the whole block is
            // skipped, including the group number prefill.
            DropDownBox ddbAssetType = FindControl("SearchCombo_ddbAssetType") as DropDownBox;

            if (ddbAssetType != null)
            {

                /// 
                ///get asset types 
                /// 
                IAssetList filteredList = ServerApplication.Resolve<IAssetList>();
                filteredList.ListId = "AllAssets";
                var assetTypeCollection = filteredList.CreateAssetTypeList();
                IEnumerable<IAssetType> purchasedAssetTypes = assetTypeCollection.PurchasedAssetTypes;
                DropDownItem ddi;
                foreach (IAssetType assetType in purchasedAssetTypes)
                {
                    // Each item shows FullDisplayName and carries the numeric AssetType as its
                    // value.
                    ddi = new DropDownItem(assetType.FullDisplayName, assetType.AssetType.ToString(), "");
                    ddbAssetType.AddItem(ddi);
                }

                // The blank item is added last, and it is the item that SelectedValue "" picks.
                ddbAssetType.AddItem(new DropDownItem("", "", ""));

                if (_AssetType > 1)
                {
                    ddbAssetType.SelectedValue = _AssetType.ToString();
                }
                else
                {
                    ddbAssetType.SelectedValue = "";
                }
                // For example, 42 puts "42" in the group number box; 1 or less leaves the box
                // unchanged.
                if(_GroupInspNum > 1)
                {
                    EditBox ebGroupNbr = FindControl<EditBox>("SearchEdit_EditBox1");
                    if (ebGroupNbr != null)
                    {
                        ebGroupNbr.Text = _GroupInspNum.ToString();
                    }
                }
            }
            // The base load runs after the controls are filled, and its Result is merged into
            // result with +=.
            result += base.InitialLoad();

            return result;
        }

        #endregion
    }
}
