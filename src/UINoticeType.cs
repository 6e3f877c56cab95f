/// <summary>
/// Kinds of on-screen notice, numbered 0 to 6 in sequence as plain codes rather than combinable bit
/// flags.
/// </summary>
public enum UINoticeType {
  None = 0,
  GrowthBaby = 1,
  FinishCoupling = 2,
  Achieve = 3,
  UnreadNews = 4,
  UnapprovedFriend = 5,
  All = 6,
}
