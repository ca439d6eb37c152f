/* Stand-in for coredll, the system library of Windows CE, built as libcoredll.so beside
 * RalraRia.exe. It holds only CreateProcess, which Tools.InternetExplorer calls to open the help
 * file and the scores page: it prints what it was asked to start and reports success, and
 * CloseHandle, which Tools then calls on the handles it got and which has nothing to close. */
#include <stdio.h>

int CreateProcess(const char *imageName, const char *cmdLine, void *process, void *thread,
	int inheritHandles, int create, void *environment, void *curDir, void *startInfo,
	void *processInfo)
{
	printf("CreateProcess: %s %s\n", imageName ? imageName : "", cmdLine ? cmdLine : "");
	fflush(stdout);
	return 1;
}

int CloseHandle(void *handle)
{
	return 1;
}
