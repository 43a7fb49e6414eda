/* Stand-in for Windows' shell32.dll, of which YCE01Main imports only ordinal #680
 * (IsUserAnAdmin). Built as libshell32.so beside GARDAREL.exe, where Mono looks for
 * shell32.dll: an administrator here is the user whose effective id is 0 (root). */
#include <unistd.h>

int IsUserAnAdmin(void)
{
    return geteuid() == 0;
}

__asm__(".globl \"#680\"\n.set \"#680\", IsUserAnAdmin");
