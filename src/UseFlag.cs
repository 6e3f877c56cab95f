/// <summary>
/// Item usage states, stored as signed codes with negative values for Get and Relinquish.
/// </summary>
public enum UseFlag {
  // 自分が所有しているアイテムなので使って良い
  Use = 0,
  Studio = 1, // 入っている部屋のみ使用可能
  // 自分以外が所有しているアイテムなので使ってはいけない
  Get = -1,
  Relinquish = -2,
  // 呼び出し側で使う別名
  House = Use,
  Normal = Use,
  Room = Studio,
  Only = Studio,
  Free = Studio,
  None = Get,
  Inventory = Get,
}
