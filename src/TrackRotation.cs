/*
 * Unwraps angles in the 0 to 360 range into a running total by counting crossings of the 0/360
 * boundary.
 */
using UnityEngine;

public class TrackRotation {
    public float LastRotation;
    public float UnclampedRotation { get { return LastRotation + 360 * m_numberOfRotations; } }

    private int m_numberOfRotations = 0;

    public float UpdateRotation(float rotation) {
        if(LastRotation < 90f && rotation > 270f) {
            m_numberOfRotations --;
        }
        else if(LastRotation > 270f && rotation < 90f){
            m_numberOfRotations ++;
        }
        LastRotation = rotation;
        return rotation + 360 * m_numberOfRotations;
    }

    public void SetRotation(float rotation) {
        // 725 becomes 2 turns and 5 degrees.
        m_numberOfRotations = (int)(rotation / 360f);
        LastRotation = rotation % 360f;
    }

    public void SetRotation(int turns, float degrees) {
        m_numberOfRotations = turns;
        LastRotation = degrees;
    }
}
