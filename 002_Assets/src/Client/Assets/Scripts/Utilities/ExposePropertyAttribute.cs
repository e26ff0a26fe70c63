/*
 * Marker attribute with no members, allowed only on properties.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute 
{
}
