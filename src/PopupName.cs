public enum PopupName
{
    PopupMainMenu,
    PopupShop,
    PopupStarterPack,
    PopupContinue,
    PopupFailed,
    PopupResult,
    PopupDailyGift,
    PopupWaiting,
    PopupHowToPlay
}
