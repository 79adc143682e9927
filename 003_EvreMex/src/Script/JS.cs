namespace EvreMex.Script
{
    /// <summary>
    /// ネイティブのコールバック (JSFunctionExecHandler / JSPropertyExecHandler) が返す真偽値です。
    /// DBForm.JSBool と同じ値です。
    /// </summary>
    public static class JS
    {
        public const int FALSE = 0;
        public const int TRUE = 1;
    }
}
