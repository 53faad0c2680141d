/*
 * A PropertyAttribute with no members, so it only marks the fields it is placed on.
 */
using UnityEngine;

public class StatisticTagAttribute : PropertyAttribute
{
}
