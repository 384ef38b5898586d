/*
 * Adds nothing to Attachment; only its type sets it apart, as LogAttachments shows.
 */
using UnityEngine;

public class Hazard : Attachment
{
}
