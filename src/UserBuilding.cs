/*
 * Holds the player's owned buildings as a list of UserBuildingData records; SaveData keeps it in
 * PlayerPrefs as JSON, the twin of UserCat.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーが所持している建物情報
/// </summary>
[System.Serializable]
public class UserBuilding
{
    public List<UserBuildingData> data;
}
