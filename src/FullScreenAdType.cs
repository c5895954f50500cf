/// <summary>
/// Kinds of full-screen ad: none, interstitial or revival.
/// </summary>
public enum FullScreenAdType { NONE, INTERSTITIAL, REVIVAL }
