/*
 * Named input actions, covering keys, mouse wheel, number keys and gameplay commands.
 */
using System;

[Serializable]
public enum InputsEnum
{
	Debug = 0,
	Cheat = 1,
	Reset = 2,
	TP = 3,
	temp = 4,
	Save = 5,
	Load = 6,
	Close = 7,
	Forward = 8,
	Back = 9,
	W = 10,
	A = 11,
	S = 12,
	D = 13,
	Shift = 14,
	Ctrl = 15,
	Alt = 16,
	MouseLock = 17,
	WheelUp = 18,
	WheelDown = 19,
	N1 = 20,
	N2 = 21,
	N3 = 22,
	N4 = 23,
	N5 = 24,
	N6 = 25,
	N7 = 26,
	N8 = 27,
	N9 = 28,
	N0 = 29,
	Act0 = 30,
	Act1 = 31,
	Jump = 32,
	Crouch = 33,
	Interact = 34,
	Drop = 35,
	Inventory = 36,
	StatsSystem = 37,
	Craft = 38,
	BackpackDrop = 39,
}
