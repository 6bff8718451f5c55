/*
 * Response model listing the asset bundles to download.
 */
using System.Collections.Generic;

public class UserAssetListModel : BaseModel<UserAssetListModel>
{
	public List<AssetBundleModel> downloadAssetList;
}
