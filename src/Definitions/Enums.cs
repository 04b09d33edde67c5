/*
 * Shared enumerations for dragons, upgrades, UI screens, transitions, lava, conditions and store
 * products. The scripts use them as field values and as dictionary keys, such as the panel map in
 * Scenes and StoreProducts.Map.
 */
namespace Dragons.Definitions
{
    public enum DragonPhase
    {
        Egg,
        EggCrack,
        Young,
        Adult,
        Ultimate,
        Locked,
        ShareLock
    }

    public enum DragonType
    {
        Green,
        Fire,
        Ice,
        Earth,
        Energy,
        Faerie,
        Gold,
        Lava,
        Slime,
        Smoke,
        SteamPunk,
        ThreeHead,
        Undead,
        Cookie
    }

    public enum UpgradeType
    {
        Normal,
        Special,
        Click,
        GPO,
        Level
    }

    public enum UpgradeStatus
    {
        Hidden,
        New,
        Available,
        Unavailable,
        ConditionOnly
    }

    /// <summary>
    /// Scenes builds one panel for every member except Generic, named Panel plus the member name,
    /// for example PanelShopUpgrade.
    /// </summary>
    public enum UIScreens
    {
        Generic,
        Overlay,
        ShopUpgrade,
        ShopSpecial,
        Options,
        Leaderboard,
        Invite,
        AllDragons,
        ModalConfirm,
        ModalMessage,
        ModalPurchase,
        ModalItemDetail,
        ModalLoader
    }

    public enum SwitchDirection
    {
        next,
        previous
    }

    public enum TransitionType
    {
        CUSTOM,
        SLIDE_LEFT,
        SLIDE_RIGHT,
        SLIDE_UP,
        SLIDE_DOWN
    }

    public enum PowerMeterStatus
    {
    }

    public enum LavaStatus
    {
        Single,
        Double,
        Triple
    }

    /// <summary>
    /// Chooses between adding and subtracting in inventory updates. IAPStore passes Plus when a key
    /// pack is bought.
    /// </summary>
    public enum UpdateMathType
    {
        Plus,
        Minus
    }

    public enum ConditionType
    {
        GreaterThanEqualTo,
        TrueFalse,
        EventBased
    }

    public enum ConditionName
    {
        GemCount,
        AllGPS,
        SingleGPS,
        GPOLevel,
        UpgradeCount,
        UpgradeQTY,
        DragonCount,
        SpecialUpgrade,
        AllUpgradesPurchased
    }

    public enum ConditionEffectType
    {
    }

    /// <summary>
    /// StoreProducts.Map gives store IDs for KEY_PACK and FOUNDER_PACK only. RESTORE appears just
    /// as a purchase-panel button.
    /// </summary>
    public enum ProductType
    {
        RESTORE,
        KEY_PACK,
        FOUNDER_PACK
    }
}
