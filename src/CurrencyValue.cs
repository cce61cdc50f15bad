/*
 * Serializable pair of a currency kind and an integer amount, so both can be edited in the Unity
 * inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrencyValue
{
    public Currency Currency;
    public Int32 Value;
}
