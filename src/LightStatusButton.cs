/*
 * Adds nothing to StatusButton and serves only as a distinct type.
 */
using UnityEngine;

public class LightStatusButton : StatusButton
{
}
