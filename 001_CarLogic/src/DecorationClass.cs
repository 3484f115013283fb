/*
 * Plain data record for one decoration: id, storage flag, grid footprint, rotation, grid position,
 * height and obstacle settings.
 */
using System;
using System.Collections.Generic;

public class DecorationClass {

    public String id = string.Empty;
    public bool isInStorage = false; // 空闲状态
    public int gridCountWidth = 0;
    public int gridCountHeight = 0;
    public float angleY = 0;
    public int gridCountOfPosX;
    public int gridCountOfPosZ;
    public float posY;
    public float obstacleHeight;
    public float obstacleRadio;
    public List<float> obstaclePosX = new List<float>();
}
