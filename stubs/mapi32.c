/*
 * Stand-in for MAPI32.DLL (Simple MAPI) and the default mail client, for machines
 * that have neither. Built as stubs/MAPI32.DLL, a shared object that Mono loads for
 * DllImport("MAPI32.DLL"). Where the mail client would open the new mail, MAPISendMail
 * appends it to the file that MAPI_OUTBOX names, or to standard output; with
 * MAPI_USER_ABORT set it acts as a user who closes the new mail unsent.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct {
	uint32_t ulReserved, flFlags, nPosition;
	char *lpszPathName, *lpszFileName;
	void *lpFileType;
} MapiFileDesc;

typedef struct {
	uint32_t ulReserved;
	char *lpszSubject, *lpszNoteText, *lpszMessageType, *lpszDateReceived, *lpszConversationID;
	uint32_t flFlags;
	void *lpOriginator;
	uint32_t nRecipCount;
	void *lpRecips;
	uint32_t nFileCount;
	MapiFileDesc *lpFiles;
} MapiMessage;

static uintptr_t sessions;

static const char *text(const char *s)
{
	return s ? s : "";
}

uint32_t MAPILogon(uintptr_t ui, char *profile, char *password, uint32_t flags, uint32_t reserved, uintptr_t *session)
{
	*session = ++sessions;
	return 0;
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t ui, MapiMessage *msg, uint32_t flags, uint32_t reserved)
{
	const char *outbox = getenv("MAPI_OUTBOX");
	FILE *f;
	uint32_t i;

	if (getenv("MAPI_USER_ABORT"))
		return 1;
	for (i = 0; i < msg->nFileCount; i++) {
		if (!(f = fopen(text(msg->lpFiles[i].lpszPathName), "rb")))
			return 11;
		fclose(f);
	}
	if (!(f = outbox ? fopen(outbox, "a") : stdout))
		return 2;
	fprintf(f, "Subject: %s\n", text(msg->lpszSubject));
	for (i = 0; i < msg->nFileCount; i++)
		fprintf(f, "Attachment: %s (%s)\n", msg->lpFiles[i].lpszPathName, text(msg->lpFiles[i].lpszFileName));
	fprintf(f, "\n%s\n", text(msg->lpszNoteText));
	if (outbox)
		fclose(f);
	else
		fflush(f);
	return 0;
}

uint32_t MAPILogoff(uintptr_t session, uintptr_t ui, uint32_t flags, uint32_t reserved)
{
	return 0;
}
