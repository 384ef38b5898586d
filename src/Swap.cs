/*
 * Module with no behaviour beyond Module's cursor tracking.
 */
using UnityEngine;
using UnityEngine.Events;

public class Swap : Module
{
}
