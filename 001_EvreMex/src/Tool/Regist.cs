/*
 * Holds the user ID and key and caches the result of checking them. UpdateRegist must run after
 * UserID and RegistKey are set. Until then, IsRegisted() returns the cached value, which starts
 * out false.
 */
namespace EvreMex.Tool
{
    /// <summary>
    /// 登録 (ライセンス) の確認。
    /// 正しいキーを判定する情報はこのソースに無いため、どのIDとキーも受け付けません (試用版として動きます)。
    /// </summary>
    public static class Regist
    {
        private static bool registed = false;

        public static string UserID { get; set; }

        public static string RegistKey { get; set; }

        /// <summary>
        /// 保存されたIDとキーで登録状態を更新します
        /// </summary>
        public static void UpdateRegist()
        {
            registed = IsRegisted(UserID, RegistKey);
        }

        public static bool IsRegisted()
        {
            return registed;
        }

        public static bool IsRegisted(string userid, string password)
        {
            return false;
        }
    }
}
