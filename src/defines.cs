/*
 * Shared size limits; MaxLengthName fixes the UTF-16 name width read from packets.
 */
using UnityEngine;

public class Defines {
    public const int MaxLengthID = 64;
    public const int MaxLengthName = 16;
    public const int MaxPlatoonMembers = 4;
}
