/*
 * Moves a point onto a connection and reacts to what is attached there: hazards and targets are
 * reported to Rules, and pads run their own behaviour before being reported. Landing on a target
 * sets over, and nothing here clears it again.
 */
using UnityEngine;

public class Point : Attachment {
	
    public bool over {
        get;
        private set;
    }

	void Start () {
        over = false;
    }

    public void MoveToConnection(Connection next) {
		currentConnection = next;
		transform.position = next.transform.position;
        OtherAttachments();
	}

	void OtherAttachments() {
        foreach (var attachment in currentConnection.Attachments) {
            if (attachment is Hazard)
            {
                Rules.instance.OverHazard(this);
            }
            else if (attachment is TargetAttachment)
            {
                over = true;
                Rules.instance.OverTarget(this);
            }
            else if (attachment is Pad)
            {
                Pad pad = (Pad)attachment;
                pad.Behave();
                Rules.instance.OverPad(pad);
            }
        }
    }
}
