/* Stand-in for the game's native library Sims3Common.dll (libSims3Common.so): the texture database the
   renderer reads textures from, keyed by resource key; textures are kept in memory. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t mType; uint32_t mGroup; uint64_t mInstance; } ResourceKey;

typedef struct Texture
{
    ResourceKey key;
    char *name;
    unsigned char *data;
    int32_t length;
    struct Texture *next;
} Texture;

typedef struct { Texture *first; } TextureDatabase;

static int SameKey(ResourceKey a, ResourceKey b)
{
    return a.mType == b.mType && a.mGroup == b.mGroup && a.mInstance == b.mInstance;
}

static void FreeTexture(Texture *t)
{
    free(t->name);
    free(t->data);
    free(t);
}

void *TextureDatabase_Create(void)
{
    return calloc(1, sizeof(TextureDatabase));
}

unsigned char TextureDatabase_Shutdown(TextureDatabase *db)
{
    while (db->first)
    {
        Texture *t = db->first;
        db->first = t->next;
        FreeTexture(t);
    }
    return 1;
}

void TextureDatabase_Destroy(TextureDatabase *db)
{
    free(db);
}

unsigned char TextureDatabase_Init(TextureDatabase *db)
{
    return TextureDatabase_Shutdown(db);
}

unsigned char TextureDatabase_Delete(TextureDatabase *db, ResourceKey key)
{
    Texture **link;
    for (link = &db->first; *link; link = &(*link)->next)
    {
        if (SameKey((*link)->key, key))
        {
            Texture *t = *link;
            *link = t->next;
            FreeTexture(t);
            return 1;
        }
    }
    return 0;
}

unsigned char TextureDatabase_Add(TextureDatabase *db, ResourceKey key, const char *name, const unsigned char *data, int32_t length)
{
    Texture *t = calloc(1, sizeof(Texture));
    if (!t || length < 0)
    {
        free(t);
        return 0;
    }
    TextureDatabase_Delete(db, key);
    t->key = key;
    t->name = strdup(name ? name : "");
    t->data = malloc(length > 0 ? length : 1);
    memcpy(t->data, data, length);
    t->length = length;
    t->next = db->first;
    db->first = t;
    return 1;
}

unsigned char TextureDatabase_ContainsKey(TextureDatabase *db, uint64_t hash)
{
    Texture *t;
    for (t = db->first; t; t = t->next)
    {
        if (t->key.mInstance == hash)
        {
            return 1;
        }
    }
    return 0;
}
