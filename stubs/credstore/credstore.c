/* Stand-in for the Windows credential store: advapi32's CredWriteW, CredReadW, CredDeleteW and
   CredFree, built as libAdvapi32.so for Mono. Credentials are kept by type and target name in one
   file, $CREDSTORE_FILE or else ~/.credstore; a record is the type, the persistence, then the
   target, the user name (UTF-16, no terminator) and the blob, each after its length. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;
typedef struct {
  uint32_t Flags, Type;
  WCHAR *TargetName, *Comment;
  uint32_t LastWritten[2];
  uint32_t CredentialBlobSize;
  uint8_t *CredentialBlob;
  uint32_t Persist, AttributeCount;
  void *Attributes;
  WCHAR *TargetAlias, *UserName;
} CREDENTIALW;
typedef struct { uint32_t type, persist, len[3]; uint8_t *data[3]; size_t size; } RECORD;

static const char *store_path(void) {
  static char path[4096];
  const char *file = getenv("CREDSTORE_FILE"), *home = getenv("HOME");
  if (file && *file) return file;
  snprintf(path, sizeof path, "%s/.credstore", home ? home : ".");
  return path;
}

static uint32_t wbytes(const WCHAR *s) {
  uint32_t n = 0;
  if (s) while (s[n]) n++;
  return n * 2;
}

static uint8_t *load(size_t *len) {
  FILE *f = fopen(store_path(), "rb");
  uint8_t *data;
  long size;
  *len = 0;
  if (!f) return NULL;
  fseek(f, 0, SEEK_END);
  size = ftell(f);
  rewind(f);
  data = malloc(size + 1);
  *len = fread(data, 1, size, f);
  fclose(f);
  return data;
}

/* Reads the record at p; 0 when fewer than a whole record's bytes are left. */
static int parse(uint8_t *p, size_t left, RECORD *r) {
  size_t off = 8;
  if (left < off) return 0;
  memcpy(&r->type, p, 4);
  memcpy(&r->persist, p + 4, 4);
  for (int i = 0; i < 3; i++) {
    if (left < off + 4) return 0;
    memcpy(&r->len[i], p + off, 4);
    off += 4;
    if (left < off + r->len[i]) return 0;
    r->data[i] = p + off;
    off += r->len[i];
  }
  r->size = off;
  return 1;
}

static int matches(const RECORD *r, const WCHAR *target, uint32_t type) {
  return r->type == type && r->len[0] == wbytes(target) && !memcmp(r->data[0], target, r->len[0]);
}

/* Rewrites the store without the record of target and type, adding `add` when given; returns
   1 when a record was dropped, 0 when none was, -1 when the file can't be written. */
static int rewrite(const WCHAR *target, uint32_t type, const CREDENTIALW *add) {
  size_t len, off = 0;
  int found = 0;
  RECORD r;
  uint8_t *data = load(&len);
  FILE *f = fopen(store_path(), "wb");
  if (!f) { free(data); return -1; }
  for (; data && parse(data + off, len - off, &r); off += r.size) {
    if (matches(&r, target, type)) found = 1;
    else fwrite(data + off, 1, r.size, f);
  }
  if (add) {
    uint32_t head[2] = { add->Type, add->Persist };
    uint32_t lens[3] = { wbytes(add->TargetName), wbytes(add->UserName), add->CredentialBlobSize };
    const void *parts[3] = { add->TargetName, add->UserName, add->CredentialBlob };
    fwrite(head, 4, 2, f);
    for (int i = 0; i < 3; i++) {
      fwrite(&lens[i], 4, 1, f);
      if (lens[i]) fwrite(parts[i], 1, lens[i], f);
    }
  }
  free(data);
  return fclose(f) == 0 ? found : -1;
}

int CredWriteW(const CREDENTIALW *credential, uint32_t flags) {
  return credential && credential->TargetName && rewrite(credential->TargetName, credential->Type, credential) >= 0;
}

int CredDeleteW(const WCHAR *target, uint32_t type, uint32_t flags) {
  return target && rewrite(target, type, NULL) == 1;
}

int CredReadW(const WCHAR *target, uint32_t type, uint32_t flags, CREDENTIALW **out) {
  size_t len, off = 0;
  RECORD r;
  uint8_t *data = load(&len), *p;
  *out = NULL;
  for (; target && data && parse(data + off, len - off, &r); off += r.size) {
    if (!matches(&r, target, type)) continue;
    /* One block, freed by CredFree: the struct, then both strings with terminators and the blob. */
    *out = calloc(1, sizeof(CREDENTIALW) + r.len[0] + r.len[1] + r.len[2] + 4);
    p = (uint8_t *)(*out + 1);
    (*out)->Type = r.type;
    (*out)->Persist = r.persist;
    (*out)->TargetName = (WCHAR *)memcpy(p, r.data[0], r.len[0]);
    p += r.len[0] + 2;
    (*out)->UserName = (WCHAR *)memcpy(p, r.data[1], r.len[1]);
    p += r.len[1] + 2;
    (*out)->CredentialBlobSize = r.len[2];
    (*out)->CredentialBlob = memcpy(p, r.data[2], r.len[2]);
    break;
  }
  free(data);
  return *out != NULL;
}

void CredFree(void *buffer) {
  free(buffer);
}
