namespace Core
{
    public static class GameConstant
    {
        /// <summary>
        /// 奖励大气泡的ID
        /// </summary>
        public const int BONUS_BUBBLE_ID = 1004;

        /// <summary>
        /// Resources paths without an extension, in the form LoadResource takes.
        /// </summary>
        public const string BUBBLE_PREFAB = "Prefabs/Bubble";
        public const string LUCKYMONEY_PREFAB = "Prefabs/LuckyMoney";
        public const string FIREWORK_PREFAB = "Prefabs/FireWork";

        /// <summary>
        /// One sprite per EBubbleType, used for both border and fill.
        /// </summary>
        public const string CIRCLE_BUBBLE = "Sprites/CircleBubble";
        public const string RECT_BUBBLE = "Sprites/RectBubble";
        public const string BOOM_BUBBLE = "Sprites/BoomBubble";
        public const string CLOUD_BUBBLE = "Sprites/CloudBubble";

        /// <summary>
        /// Ends with a slash: the clip's name is appended.
        /// </summary>
        public const string SFX_FOLDER_PATH = "Audio/SFX/";
    }
}
