using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LightDirFlower : MonoBehaviour
{
    public Light ControlLight;
    private Transform _cameraTsf;
    private Transform _lightTsf;
    public float Speed = 0.035f;

    private Vector2 _angleOffset = Vector2.zero;

    public void OnEnable()
    {
        _cameraTsf = this.GetComponent<Camera>().transform;
        // ControlLight must be assigned before the component is enabled.
        _lightTsf = ControlLight.transform;

        // 就是说 光自带一个 要使用的光的类型 和 起始的光轴
        // 这里 计算出 保持这个类型的 左右位置 和 远近位置 
        // 使用的时候是 计划使用这个左右位置进行一个 相机、光 旋转
        float yoffset = Vector3.Project(_lightTsf.forward, _cameraTsf.up).magnitude;
        // These are projection lengths, so the sign is lost. yoffset is never negative and xoffset
        // is never positive.
        float xoffset = -Vector3.Project(_lightTsf.forward, _cameraTsf.right).magnitude;
        _angleOffset = new Vector2(xoffset, yoffset);
    }

    public void OnDisable()
    {

    }

    public void Update()
    {
        if (_cameraTsf == null)
            return;

		// 这里算出 相机正方向 在 加上 相机的上方向 映射的xy矩形上的 一点 = 即加上投影的大小的一点, 相当于xy上的一个点
		Vector3 finalForward = Vector3.Normalize(_cameraTsf.forward - (_cameraTsf.up * _angleOffset.y + _cameraTsf.right * _angleOffset.x));
		
		// 再利用插值 得到 光前方 向量 = 新eular角度的向量
        _lightTsf.forward = Vector3.Normalize(Vector3.Slerp(_lightTsf.forward, finalForward, Speed));
    }
}
