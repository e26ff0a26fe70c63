/* Stand-in for the SkeletonMotion camera device plug-in (libSkeletonMotion) that MotionSkeleton.cs loads with
 * [DllImport("SkeletonMotion")]. There is no camera: a host or a test sets where the player's body, head and
 * hands are (0..1 of the camera picture, x to the right, y up) with the sm_set* functions. Each preview update
 * (_UpdateTexture/_UpdateTextureEx) or sm_tick records the positions as one frame; the activity values and the
 * hotspot tests are computed from the movement over the recorded frames, and the preview is a grey picture
 * with the tracked points drawn on it. */
#include <math.h>
#include <string.h>

#define HISTORY 128         /* recorded frames */
#define MAX_HOTSPOTS 64
#define FULL_SPEED 0.05f    /* distance moved per frame that counts as full activity (1.5 pictures a second) */
#define GLOBAL_FRAMES 10    /* frames looked at by _getGlobalActivity */
#define HOTSPOT_FRAMES 10   /* frames looked at by _testHotSpot */

enum { BODY, HEAD, LHAND, RHAND, POINTS };

typedef struct { float x, y; } Point;
typedef struct { int id; float x1, y1, x2, y2; } Zone;  /* id 0: free */

static Point current[POINTS] = { { 0.5f, 0.45f }, { 0.5f, 0.75f }, { 0.35f, 0.4f }, { 0.65f, 0.4f } };
static Point history[HISTORY][POINTS];
static int newest = -1;     /* index of the last recorded frame */
static int recorded;        /* frames recorded since the start or the last reset (at most HISTORY) */
static Zone zones[MAX_HOTSPOTS];
static int nextZoneId = 1;  /* ids are never given twice, so a forgotten id cannot name another zone */
static int running, highPreview, rotate180, typeDiff, mode, outputType, minNbPixel, thresholdGeneral;
static float fps = 30.0f;

/* Host / test side. */
void sm_setBody(float x)    /* the player stands at x: head and hands move along with the body */
{
	float dx = x - current[BODY].x;
	int i;
	for (i = 0; i < POINTS; i++) { current[i].x += dx; }
}
void sm_setHead(float x, float y) { current[HEAD].x = x; current[HEAD].y = y; }
void sm_setHands(float lx, float ly, float rx, float ry)
{
	current[LHAND].x = lx; current[LHAND].y = ly;
	current[RHAND].x = rx; current[RHAND].y = ry;
}

static void record(void)
{
	newest = (newest + 1) % HISTORY;
	memcpy(history[newest], current, sizeof current);
	if (recorded < HISTORY) { recorded++; }
}
void sm_tick(void) { record(); }

static const Point *frame(int back) { return history[(newest - back + HISTORY) % HISTORY]; }

/* Distance moved by point p over the last d frames along x (axis 0), y (1) or both (2). */
static float moved(int p, int axis, int d)
{
	float sum = 0.0f;
	int i;
	if (d > recorded - 1) { d = recorded - 1; }
	for (i = 0; i < d; i++)
	{
		float dx = frame(i)[p].x - frame(i + 1)[p].x, dy = frame(i)[p].y - frame(i + 1)[p].y;
		sum += axis == 0 ? fabsf(dx) : axis == 1 ? fabsf(dy) : sqrtf(dx * dx + dy * dy);
	}
	return sum;
}
static float activity(float distance, int d)
{
	float a;
	if (d < 1) { d = 1; }
	if (d > HISTORY - 1) { d = HISTORY - 1; }
	a = distance / (d * FULL_SPEED);
	return a > 1.0f ? 1.0f : a;
}
static float act(int p, int axis, int d) { return activity(moved(p, axis, d), d); }

/* 1 when the test held in one of the last d frames (the current positions if none is recorded). */
static int held(int d, int (*test)(const Point *))
{
	int i;
	if (recorded == 0) { return test(current); }
	if (d < 1) { d = 1; }
	for (i = 0; i < d && i < recorded; i++) { if (test(frame(i))) { return 1; } }
	return 0;
}
static int rHandUp(const Point *f) { return f[RHAND].y > f[HEAD].y; }
static int lHandUp(const Point *f) { return f[LHAND].y > f[HEAD].y; }
static int rHandRight(const Point *f) { return f[RHAND].x > f[BODY].x + 0.25f; }
static int lHandLeft(const Point *f) { return f[LHAND].x < f[BODY].x - 0.25f; }

/* Positions. */
float _getBodyX(void) { return current[BODY].x; }
float _getHeadX(void) { return current[HEAD].x; }
float _getHeadY(void) { return current[HEAD].y; }
float _getRHandX(void) { return current[RHAND].x; }
float _getRHandY(void) { return current[RHAND].y; }
float _getLHandX(void) { return current[LHAND].x; }
float _getLHandY(void) { return current[LHAND].y; }

float _getCaptureFPS(void) { return fps; }
float _getVersionLib(void) { return 1.0f; }
void _changeSettings(int aMinNbPixel, int aThresholdGeneral) { minNbPixel = aMinNbPixel; thresholdGeneral = aThresholdGeneral; }
int _isComputeDiff(void) { return running && recorded > 1; }
void _setMode(int aMode) { mode = aMode; }

void _reset(void) { recorded = 0; newest = -1; }
int _StartDeviceCapture(void) { running = 1; _reset(); return 0; }
int _StopDeviceCapture(void)
{
	running = 0;
	memset(zones, 0, sizeof zones);
	return 0;
}

/* Preview. */
int _getOutputWidth(void) { return 160; }
int _getOutputHeight(void) { return 120; }
int _getHighOutputWidth(void) { return 640; }
int _getHighOutputHeight(void) { return 480; }
void _EnableHighPreview(int state) { highPreview = state; }
float _setTypeDiff(int type) { typeDiff = type; return (float)type; }
void _setOutputDisplayType(int type) { outputType = type; }
void _setRotate180(int rotate) { rotate180 = rotate; }

/* outcolors is a Color32[] (r, g, b, a bytes), row 0 at the bottom as in a Unity texture. */
static void draw(unsigned char *out, int width, int height)
{
	static const unsigned char colors[POINTS][3] = { { 40, 80, 220 }, { 230, 210, 40 }, { 220, 40, 40 }, { 40, 200, 60 } };
	int i, x, y, r = width / 40 + 1;
	for (i = 0; i < width * height; i++)
	{
		out[i * 4] = out[i * 4 + 1] = out[i * 4 + 2] = 128;
		out[i * 4 + 3] = 255;
	}
	for (i = 0; i < POINTS; i++)
	{
		float px = rotate180 ? 1.0f - current[i].x : current[i].x, py = rotate180 ? 1.0f - current[i].y : current[i].y;
		int cx = (int)(px * (width - 1)), cy = (int)(py * (height - 1));
		for (y = cy - r; y <= cy + r; y++)
		{
			for (x = cx - r; x <= cx + r; x++)
			{
				if (x < 0 || y < 0 || x >= width || y >= height) { continue; }
				memcpy(out + (y * width + x) * 4, colors[i], 3);
			}
		}
	}
}
int _UpdateTexture(void *outcolors, int width, int height, float time)
{
	if (!running) { return 0; }
	if (time > 0.0f) { fps = 1.0f / time; }
	record();
	if (outcolors != 0 && width > 0 && height > 0) { draw((unsigned char *)outcolors, width, height); }
	return 1;
}
int _UpdateTextureEx(int texId, void *outcolors, int width, int height, float time)
{
	(void)texId;
	return _UpdateTexture(outcolors, width, height, time);
}

/* Activity: distance moved over the last `duration` frames, 0..1. */
float _getActBody(int duration) { return act(BODY, 0, duration); }
float _getActBodyC(int duration) { return activity((moved(BODY, 2, duration) + moved(HEAD, 2, duration)) / 2.0f, duration); }
float _getActRHandX(int duration) { return act(RHAND, 0, duration); }
float _getActRHandY(int duration) { return act(RHAND, 1, duration); }
int _getActisRHandUp(int duration) { return held(duration, rHandUp); }
float _getActLHandX(int duration) { return act(LHAND, 0, duration); }
float _getActLHandY(int duration) { return act(LHAND, 1, duration); }
int _getActisLHandUp(int duration) { return held(duration, lHandUp); }
int _getActisRHandRight(int duration) { return held(duration, rHandRight); }
int _getActisLHandLeft(int duration) { return held(duration, lHandLeft); }
float _getGlobalActivity(void)
{
	float sum = 0.0f;
	int i;
	for (i = 0; i < POINTS; i++) { sum += moved(i, 2, GLOBAL_FRAMES); }
	return activity(sum / POINTS, GLOBAL_FRAMES);
}

/* Hotspots: rectangles of the picture. Type 0 (simple diff): the movement of the tracked points inside the
 * rectangle over the last frames, 0..1. Type 1 (diff with a frozen empty picture): the share of the tracked
 * points that are inside it. */
static int inside(const Zone *z, Point p) { return p.x >= z->x1 && p.x <= z->x2 && p.y >= z->y1 && p.y <= z->y2; }
static Zone *findZone(int id)
{
	int i;
	for (i = 0; i < MAX_HOTSPOTS && id > 0; i++) { if (zones[i].id == id) { return &zones[i]; } }
	return 0;
}
static void setZone(Zone *z, float x1, float y1, float x2, float y2)
{
	z->x1 = x1 < x2 ? x1 : x2; z->x2 = x1 < x2 ? x2 : x1;
	z->y1 = y1 < y2 ? y1 : y2; z->y2 = y1 < y2 ? y2 : y1;
}
int _addHotSpot(float x1, float y1, float x2, float y2)
{
	Zone *z = 0;
	int i;
	for (i = 0; i < MAX_HOTSPOTS && !z; i++) { if (zones[i].id == 0) { z = &zones[i]; } }
	if (!z) { return -1; }
	setZone(z, x1, y1, x2, y2);
	z->id = nextZoneId++;
	return z->id;
}
int _updateHotSpot(int id, float x1, float y1, float x2, float y2)
{
	Zone *z = findZone(id);
	if (!z) { return -1; }
	setZone(z, x1, y1, x2, y2);
	return id;
}
int _removeHotSpot(int id)
{
	Zone *z = findZone(id);
	if (!z) { return -1; }
	z->id = 0;
	return id;
}
float _testHotSpot(int id)
{
	const Zone *z = findZone(id);
	float sum = 0.0f;
	int i, p, d = recorded - 1 < HOTSPOT_FRAMES ? recorded - 1 : HOTSPOT_FRAMES;
	if (!z) { return 0.0f; }
	if (typeDiff == 1)
	{
		for (p = 0; p < POINTS; p++) { sum += inside(z, current[p]) ? 1.0f : 0.0f; }
		return sum / POINTS;
	}
	for (i = 0; i < d; i++)
	{
		for (p = 0; p < POINTS; p++)
		{
			Point a = frame(i)[p], b = frame(i + 1)[p];
			if (inside(z, a) || inside(z, b)) { sum += sqrtf((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
		}
	}
	return activity(sum, HOTSPOT_FRAMES);
}

/* Bounds of the tracked points, and the free space left and right of them. */
static float bound(int axis, int max)
{
	float v = axis ? current[0].y : current[0].x;
	int i;
	for (i = 1; i < POINTS; i++)
	{
		float c = axis ? current[i].y : current[i].x;
		if (max ? c > v : c < v) { v = c; }
	}
	return v;
}
float _getBoundX1(void) { return bound(0, 0); }
float _getBoundX2(void) { return bound(0, 1); }
float _getBoundY1(void) { return bound(1, 0); }
float _getBoundY2(void) { return bound(1, 1); }
float _getWidthBody(void) { return bound(0, 1) - bound(0, 0); }
float _getGapLeft(void) { return bound(0, 0); }
float _getGapRight(void) { return 1.0f - bound(0, 1); }
int _handsRaise(void) { return current[LHAND].y > current[HEAD].y && current[RHAND].y > current[HEAD].y; }
