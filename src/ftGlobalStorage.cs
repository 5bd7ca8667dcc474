/*
 * Empty ScriptableObject type, so its assets carry no serialized data of their own.
 */
using UnityEngine;

public class ftGlobalStorage : ScriptableObject
{
}
