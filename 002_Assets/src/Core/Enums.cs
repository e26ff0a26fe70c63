/*
 * Defines int-backed enums for stage, level, request, touch-zone and menu-item codes. Stage values
 * run 1000 to 1008 and request values 2000 to 2015, so those two ranges never overlap.
 */
namespace Core
{

enum StageCode : int {

	Stage0		= 1000,
	Stage1		= 1001,
	Stage2		= 1002,
	Stage3		= 1003,
	Stage4		= 1004,
	Stage5		= 1005,
	Stage6		= 1006,
	Stage7		= 1007,
	Stage8		= 1008,
}

enum LevelKind : int {

	Level0		= 0,
	Level1		= 1,
	Level2		= 2,
	Level3		= 3,
	Level4		= 4,
}

enum RequestCode : int {

	/// <summary>
	/// Unset sits at -1, outside the 2000 to 2015 block, so it cannot collide with any real option.
	/// </summary>
	Unset		= -1,
	Option0		= 2000,
	Option1		= 2001,
	Option2		= 2002,
	Option3		= 2003,
	Option4		= 2004,
	Option5		= 2005,
	Option6		= 2006,
	Option7		= 2007,
	Option8		= 2008,
	Option9		= 2009,
	Option10	= 2010,
	Option11	= 2011,
	Option12	= 2012,
	Option13	= 2013,
	Option14	= 2014,
	Option15	= 2015,
}

enum TouchZone : int {

	Left 		= 0,
	Center 		= 1,
	Right 		= 2,
	Rumble 		= 3,
	Inside 		= 4,
	Flap 		= 5,
}

enum MenuItem : int {

	Play 		= 0,
	Login 		= 1,
	Like 		= 2,
	Invite 		= 3,
	Sweat 		= 4,
	Danse 		= 5,
	Settings 	= 6,
	Store 		= 7,
	MoreGame 	= 8,
	None 		= 9,
	PlayFlap 	= 10,
	PlayTap 	= 11,
}

}
