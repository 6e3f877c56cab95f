/*
 * Fetches the server's general settings when the component starts and copies each entry into
 * static fields of the dialogs and screens that use it, choosing the target by the entry's id.
 * Because the targets are statics, they outlast this object and are read later, for example by
 * RateDialog and MarketInduction.
 */
using UnityEngine;
using JALNEDOR;
using UnityEngine.UI;
using JALNEDOR.Ad;

public class GeneralController : MonoBehaviour {

    /// <summary>
    /// -1 means no id 2 entry has arrived yet, and the rate dialogs treat that value as switched
    /// off.
    /// </summary>
    public static int RateDialogShowCount = -1;
    public static int RateDialogShowWin = 0;

    public bool Shown = false;

	static System.Action<GeneralJson> gp;

	void Start() {
		if (Shown) return;
		Shown = true;
		General gen = new General();
		gen.GetGeneralList((GeneralJson json) => {
			// A null or empty list leaves every default in place and skips the log. Unknown ids
			// are ignored, and a repeated id overwrites the earlier one.
			if (json.generalList == null || json.generalList.Count == 0) return;

			for (int i = 0; i < json.generalList.Count; i++) {
				GeneralDto dto = json.generalList[i];
				switch (dto.id) {
					case 1:	// アプリアップデータ情報
					MarketInduction.DataSet(dto.string1, dto.string2, dto.string3, dto.string4, dto.string5, dto.int1, dto.int3, dto.int4);
					
					break;
				case 2:	// お願いいしますダイアログ 日
					RateDialogShowCount = dto.int1;
					RateDialogShowWin = dto.int2;
					RateDialog.titleStringJP = dto.string1;
					RateDialog.messageStringJP = dto.string2;
					RateDialog.rateButtonStringJP = dto.string3;
					RateDialog.laterButtonStringJP = dto.string4;
					RateDialog.refuseButtonStringJP = dto.string5;
					break;
				case 3:	// お願いいしますダイアログ ENG
					RateDialog.titleStringUS = dto.string1;
					RateDialog.messageStringUS = dto.string2;
					RateDialog.rateButtonStringUS = dto.string3;
					RateDialog.laterButtonStringUS = dto.string4;
					RateDialog.refuseButtonStringUS = dto.string5;
					break;
				case 4:
					if (dto.active) {
						ExitDialog.ServerUrlButtonUse2 = dto.int1;
						ExitDialog.ServerButtonTitleString2 = dto.string1;
						ExitDialog.ServerButtonUrlString2 = dto.string2;
						ExitDialog.ServerButtonTitleStringEN2 = dto.string3;
					}
					else {
						ExitDialog.ServerUrlButtonUse2 = 0;
					}
					break;
				case 5:	// Twitterアドレス設定
					TitleManager.TwitterURLJp = dto.string1;
					TitleManager.TwitterURLEn = dto.string2;
					break;
				}
			}
			Debug.Log("アプリ情報チェック");
		}, null);

	}

}
