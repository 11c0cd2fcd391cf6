/* Stands in for shell32.dll under Mono: SHGetFileInfo as NewProjectForm calls it (system icon
   index of a file and the system image list). There is no system image list here: the icon index
   is 0 and no list handle is returned. */
#include <stdint.h>

struct shfileinfo { void *hIcon; int iIcon; int dwAttributes; char szDisplayName[256]; char szTypeName[80]; };

void *SHGetFileInfo(const char *path, int attributes, struct shfileinfo *info, unsigned size, unsigned flags)
{
	info->hIcon = 0;
	info->iIcon = 0;
	return 0;
}
