/*
 * wininet.dll の DeleteUrlCacheEntry の代替です (Mono には wininet がありません)。
 * CustomBrowser.Dispose が表示したページのキャッシュ項目を消すために呼びます。Mono の WebBrowser は
 * Internet Explorer の URL キャッシュを持たないので消す項目はなく、Windows で項目がないときと
 * 同じく FALSE を返します。
 */
int DeleteUrlCacheEntry(const char *url) { (void)url; return 0; }
int DeleteUrlCacheEntryA(const char *url) { (void)url; return 0; }
