/*
 * Stand-in for libmtp and the Kindle behind it: not the real library and no device.
 * It holds only the LIBMTP_* functions that 004_DrateNia's LibMtp.cs declares, with the
 * structures laid out as LibMtp.cs and MtpDeviceSession.cs read them, so that
 * MtpDeviceSession runs on a machine with no MTP device.
 *
 * Its one device is the folder that the PRILEREX_MTP_DEVICE environment variable names:
 * the files and folders there are the device's objects, and sending, getting, creating
 * folders, renaming and deleting act on that folder. The tests build it as libmtp.dylib
 * into their output folder, where LibMtp's resolver looks for it.
 */
#include <dirent.h>
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <time.h>

#define DEVICE_FOLDER_VARIABLE "PRILEREX_MTP_DEVICE"
#define ROOT_ID 0xFFFFFFFFu
#define STORAGE_ID 0x00010001u
#define FILETYPE_FOLDER 0
#define FILETYPE_UNKNOWN 44
#define ERROR_GENERAL 1
#define ERROR_NO_DEVICE_ATTACHED 5
#define ERROR_CANCELLED 8
#define CHUNK_SIZE 4096

typedef int (*progress_callback)(uint64_t sent, uint64_t total, void const *data);

typedef struct {
	char *vendor;
	uint16_t vendor_id;
	char *product;
	uint16_t product_id;
	uint32_t device_flags;
} device_entry;

typedef struct {
	device_entry entry;
	uint32_t bus_location;
	uint8_t devnum;
} raw_device;

typedef struct error {
	int number;
	char *text;
	struct error *next;
} error;

typedef struct storage {
	uint32_t id;
	uint16_t storage_type;
	uint16_t filesystem_type;
	uint16_t access_capability;
	uint64_t max_capacity;
	uint64_t free_space_in_bytes;
	uint64_t free_space_in_objects;
	char *storage_description;
	char *volume_identifier;
	struct storage *next;
	struct storage *prev;
} storage;

typedef struct file {
	uint32_t item_id;
	uint32_t parent_id;
	uint32_t storage_id;
	char *filename;
	uint64_t filesize;
	time_t modification_date;
	int filetype;
	struct file *next;
} file;

/* The storage list stands at offset 24 and the error stack at 32; the slots before them are the stand-in's own. */
typedef struct {
	char *root;        /* the folder that is the device */
	char **paths;      /* object n is paths[n - 1], relative to root; NULL once deleted */
	size_t path_count;
	storage *storages;
	error *errors;
} device;

static const char *device_folder(void)
{
	const char *folder = getenv(DEVICE_FOLDER_VARIABLE);
	struct stat status;
	return folder != NULL && stat(folder, &status) == 0 && S_ISDIR(status.st_mode) ? folder : NULL;
}

static void push_error(device *d, int number, const char *format, ...)
{
	char text[1024];
	va_list arguments;
	va_start(arguments, format);
	vsnprintf(text, sizeof text, format, arguments);
	va_end(arguments);
	error *entry = calloc(1, sizeof *entry);
	entry->number = number;
	entry->text = strdup(text);
	entry->next = d->errors;
	d->errors = entry;
}

static char *join(const char *parent, const char *name)
{
	size_t length = strlen(parent) + strlen(name) + 2;
	char *path = malloc(length);
	snprintf(path, length, *parent == '\0' ? "%s%s" : "%s/%s", parent, name);
	return path;
}

static char *full_path(device *d, const char *relative)
{
	return *relative == '\0' ? strdup(d->root) : join(d->root, relative);
}

static const char *object_path(device *d, uint32_t id)
{
	if (id == ROOT_ID)
		return "";
	return id >= 1 && id <= d->path_count ? d->paths[id - 1] : NULL;
}

static uint32_t object_id(device *d, const char *relative)
{
	for (size_t index = 0; index < d->path_count; index++)
		if (d->paths[index] != NULL && strcmp(d->paths[index], relative) == 0)
			return (uint32_t)(index + 1);
	d->paths = realloc(d->paths, (d->path_count + 1) * sizeof *d->paths);
	d->paths[d->path_count++] = strdup(relative);
	return (uint32_t)d->path_count;
}

static int copy_file(device *d, const char *from, const char *to, progress_callback progress, void const *data)
{
	FILE *input = fopen(from, "rb");
	if (input == NULL) {
		push_error(d, ERROR_GENERAL, "cannot read %s: %s", from, strerror(errno));
		return -1;
	}
	FILE *output = fopen(to, "wb");
	if (output == NULL) {
		push_error(d, ERROR_GENERAL, "cannot write %s: %s", to, strerror(errno));
		fclose(input);
		return -1;
	}
	struct stat status;
	fstat(fileno(input), &status);
	uint64_t total = (uint64_t)status.st_size, sent = 0;
	char buffer[CHUNK_SIZE];
	size_t count;
	int result = 0;
	while (result == 0 && (count = fread(buffer, 1, sizeof buffer, input)) > 0) {
		if (fwrite(buffer, 1, count, output) != count) {
			push_error(d, ERROR_GENERAL, "cannot write %s: %s", to, strerror(errno));
			result = -1;
		} else if (sent += count, progress != NULL && progress(sent, total, data) != 0) {
			push_error(d, ERROR_CANCELLED, "transfer cancelled after %llu of %llu bytes", (unsigned long long)sent, (unsigned long long)total);
			result = -1;
		}
	}
	if (result == 0 && ferror(input)) {
		push_error(d, ERROR_GENERAL, "cannot read %s", from);
		result = -1;
	}
	fclose(input);
	if (fclose(output) != 0 && result == 0) {
		push_error(d, ERROR_GENERAL, "cannot write %s: %s", to, strerror(errno));
		result = -1;
	}
	return result;
}

void LIBMTP_Init(void)
{
}

int LIBMTP_Detect_Raw_Devices(raw_device **devices, int *count)
{
	*devices = NULL;
	*count = 0;
	if (device_folder() == NULL)
		return ERROR_NO_DEVICE_ATTACHED;
	raw_device *raw = calloc(1, sizeof *raw);
	raw->entry.vendor = "Amazon";
	raw->entry.vendor_id = 0x1949;
	raw->entry.product = "Kindle";
	raw->entry.product_id = 0x0004;
	raw->bus_location = 1;
	raw->devnum = 1;
	*devices = raw;
	*count = 1;
	return 0;
}

device *LIBMTP_Open_Raw_Device_Uncached(raw_device *raw)
{
	const char *folder = device_folder();
	if (raw == NULL || folder == NULL)
		return NULL;
	device *d = calloc(1, sizeof *d);
	d->root = strdup(folder);
	return d;
}

void LIBMTP_Clear_Errorstack(device *d)
{
	while (d->errors != NULL) {
		error *next = d->errors->next;
		free(d->errors->text);
		free(d->errors);
		d->errors = next;
	}
}

void LIBMTP_Dump_Errorstack(device *d)
{
	for (error *entry = d->errors; entry != NULL; entry = entry->next)
		fprintf(stderr, "LIBMTP error %d: %s\n", entry->number, entry->text);
}

static void free_storages(device *d)
{
	while (d->storages != NULL) {
		storage *next = d->storages->next;
		free(d->storages->storage_description);
		free(d->storages->volume_identifier);
		free(d->storages);
		d->storages = next;
	}
}

void LIBMTP_Release_Device(device *d)
{
	LIBMTP_Clear_Errorstack(d);
	free_storages(d);
	for (size_t index = 0; index < d->path_count; index++)
		free(d->paths[index]);
	free(d->paths);
	free(d->root);
	free(d);
}

char *LIBMTP_Get_Modelname(device *d)
{
	(void)d;
	return strdup("Kindle");
}

char *LIBMTP_Get_Manufacturername(device *d)
{
	(void)d;
	return strdup("Amazon");
}

char *LIBMTP_Get_Serialnumber(device *d)
{
	(void)d;
	return strdup("PRILEREX-STAND-IN");
}

int LIBMTP_Get_Storage(device *d, int sort_by)
{
	(void)sort_by;
	struct statvfs status;
	if (statvfs(d->root, &status) != 0) {
		push_error(d, ERROR_GENERAL, "cannot read the storage of %s: %s", d->root, strerror(errno));
		return -1;
	}
	free_storages(d);
	storage *internal = calloc(1, sizeof *internal);
	internal->id = STORAGE_ID;
	internal->max_capacity = (uint64_t)status.f_blocks * status.f_frsize;
	internal->free_space_in_bytes = (uint64_t)status.f_bavail * status.f_frsize;
	internal->free_space_in_objects = status.f_favail;
	internal->storage_description = strdup("Internal Storage");
	internal->volume_identifier = strdup(d->root);
	d->storages = internal;
	return 0;
}

file *LIBMTP_new_file_t(void)
{
	return calloc(1, sizeof(file));
}

void LIBMTP_destroy_file_t(file *f)
{
	if (f == NULL)
		return;
	free(f->filename);
	free(f);
}

file *LIBMTP_Get_Files_And_Folders(device *d, uint32_t storage_id, uint32_t parent_id)
{
	const char *parent = object_path(d, parent_id);
	if (parent == NULL) {
		push_error(d, ERROR_GENERAL, "no folder with id %u", parent_id);
		return NULL;
	}
	char *folder = full_path(d, parent);
	DIR *directory = opendir(folder);
	if (directory == NULL) {
		push_error(d, ERROR_GENERAL, "cannot list %s: %s", folder, strerror(errno));
		free(folder);
		return NULL;
	}
	file *head = NULL, **tail = &head;
	struct dirent *item;
	while ((item = readdir(directory)) != NULL) {
		if (strcmp(item->d_name, ".") == 0 || strcmp(item->d_name, "..") == 0)
			continue;
		char *relative = join(parent, item->d_name);
		char *path = full_path(d, relative);
		struct stat status;
		if (stat(path, &status) == 0) {
			file *entry = LIBMTP_new_file_t();
			entry->item_id = object_id(d, relative);
			entry->parent_id = parent_id == ROOT_ID ? 0 : parent_id; /* MTP gives objects in the root parent 0 */
			entry->storage_id = storage_id;
			entry->filename = strdup(item->d_name);
			entry->filetype = S_ISDIR(status.st_mode) ? FILETYPE_FOLDER : FILETYPE_UNKNOWN;
			entry->filesize = S_ISDIR(status.st_mode) ? 0 : (uint64_t)status.st_size;
			entry->modification_date = status.st_mtime;
			*tail = entry;
			tail = &entry->next;
		}
		free(path);
		free(relative);
	}
	closedir(directory);
	free(folder);
	return head;
}

int LIBMTP_Send_File_From_File(device *d, char const *const path, file *const f, progress_callback progress, void const *const data)
{
	const char *parent = object_path(d, f->parent_id);
	if (parent == NULL) {
		push_error(d, ERROR_GENERAL, "no folder with id %u", f->parent_id);
		return -1;
	}
	char *relative = join(parent, f->filename);
	char *target = full_path(d, relative);
	int result = copy_file(d, path, target, progress, data);
	if (result == 0)
		f->item_id = object_id(d, relative);
	free(target);
	free(relative);
	return result;
}

int LIBMTP_Get_File_To_File(device *d, uint32_t id, char const *const path, progress_callback progress, void const *const data)
{
	const char *relative = object_path(d, id);
	if (relative == NULL || id == ROOT_ID) {
		push_error(d, ERROR_GENERAL, "no file with id %u", id);
		return -1;
	}
	char *source = full_path(d, relative);
	int result = copy_file(d, source, path, progress, data);
	free(source);
	return result;
}

int LIBMTP_Delete_Object(device *d, uint32_t id)
{
	const char *relative = object_path(d, id);
	if (relative == NULL || id == ROOT_ID) {
		push_error(d, ERROR_GENERAL, "no object with id %u", id);
		return -1;
	}
	char *path = full_path(d, relative);
	int result = remove(path);
	if (result != 0)
		push_error(d, ERROR_GENERAL, "cannot delete %s: %s", path, strerror(errno));
	else {
		free(d->paths[id - 1]);
		d->paths[id - 1] = NULL;
	}
	free(path);
	return result == 0 ? 0 : -1;
}

uint32_t LIBMTP_Create_Folder(device *d, char *name, uint32_t parent_id, uint32_t storage_id)
{
	(void)storage_id;
	const char *parent = object_path(d, parent_id);
	if (parent == NULL) {
		push_error(d, ERROR_GENERAL, "no folder with id %u", parent_id);
		return 0;
	}
	char *relative = join(parent, name);
	char *path = full_path(d, relative);
	uint32_t id = 0;
	if (mkdir(path, 0777) != 0)
		push_error(d, ERROR_GENERAL, "cannot create %s: %s", path, strerror(errno));
	else
		id = object_id(d, relative);
	free(path);
	free(relative);
	return id;
}

int LIBMTP_Set_Object_Filename(device *d, uint32_t id, char *name)
{
	const char *relative = object_path(d, id);
	if (relative == NULL || id == ROOT_ID) {
		push_error(d, ERROR_GENERAL, "no object with id %u", id);
		return -1;
	}
	const char *slash = strrchr(relative, '/');
	char *parent = slash == NULL ? strdup("") : strndup(relative, (size_t)(slash - relative));
	char *renamed = join(parent, name);
	char *from = full_path(d, relative), *to = full_path(d, renamed);
	int result = rename(from, to);
	if (result != 0)
		push_error(d, ERROR_GENERAL, "cannot rename %s: %s", from, strerror(errno));
	else {
		/* The object keeps its id. */
		free(d->paths[id - 1]);
		d->paths[id - 1] = renamed;
		renamed = NULL;
	}
	free(from);
	free(to);
	free(renamed);
	free(parent);
	return result == 0 ? 0 : -1;
}

void LIBMTP_FreeMemory(void *memory)
{
	free(memory);
}
