/// <summary>
/// Maps each listed shadow type to a lowercase or camelCase string key, with "unknownShadow" for
/// any other value; the method is static and the struct holds no state.
/// </summary>
public struct ShadowTypeTranslation {
    public static string Translate(ShadowType type) {
        switch (type) {
            case ShadowType.Platinum:   return "platinum";
            case ShadowType.Gold:       return "gold";
            case ShadowType.Silver:     return "silver";
            case ShadowType.Bronze:     return "bronze";
            case ShadowType.PlayerBest: return "playerBest";
            case ShadowType.NationalBest: return "nationalBest";
            case ShadowType.WorldBest: return "worldBest";
            default:                    return "unknownShadow";
        }
    }
}
