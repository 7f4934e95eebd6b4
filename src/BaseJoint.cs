using Assets.Scripts;
using UnityEngine;

/// <summary>
/// Serialisable snapshot of a joint: the instance ids of its two anchors and its material.
/// </summary>
public class JointData
{
    public int A, B;
    public JointMaterial Material;

    public JointData()
    {
        A = 0;
        B = 0;
        Material = JointMaterial.Steel;
    }

    public JointData(BaseJoint joint)
    {
        // The same ids as AnchorData.Id, so the joint can find its anchors again when loaded.
        A = joint.a.GetInstanceID();
        B = joint.b.GetInstanceID();
        Material = joint.Material;
    }

    public override string ToString()
    {
        // Colon-separated as "a:b:material(0 steel/1 spring)", e.g. "-1234:-1240:0".
        return (A + ":" + B + ":" + (int)Material);
    }
}

/// <summary>
/// The visible link between two anchors. The physical joint lives on anchor a, connected to b.
/// </summary>
public class BaseJoint : MonoBehaviour
{
    private static Sprite _steelTex;
    private static Sprite _springTex;

    public GameObject a;
    public GameObject b;
    // the link object, which is destroyed to remove the joint
    public GameObject joint;
    public JointMaterial Material;
    public float Cost;

    private Joint2D _physical;

    private static Sprite SteelTexture
    {
        get
        {
            if (_steelTex == null)
            {
                _steelTex = Resources.Load<Sprite>("Textures/steel_link");
            }
            return _steelTex;
        }
    }

    private static Sprite SpringTexture
    {
        get
        {
            if (_springTex == null)
            {
                _springTex = Resources.Load<Sprite>("Textures/spring_link");
            }
            return _springTex;
        }
    }

    void Update()
    {
        // Lay the link from a to b: centred between them, turned along them and stretched to
        // their distance.
        var from = a.transform.position;
        var direction = b.transform.position - from;
        transform.position = from + direction / 2;
        transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(direction.magnitude / GetComponent<SpriteRenderer>().sprite.bounds.size.x, 1, 1);
    }

    private void OnDestroy()
    {
        Destroy(_physical);
    }

    public static BaseJoint CreateJoint(GameObject a, GameObject b, JointMaterial material)
    {
        var link = new GameObject();
        var renderer = link.AddComponent<SpriteRenderer>();
        renderer.sortingOrder = 1;
        renderer.sprite = material == JointMaterial.Steel ? SteelTexture : SpringTexture;

        // Both joints keep the distance the anchors have now.
        float length = Vector3.Distance(a.transform.position, b.transform.position);
        Joint2D physical;
        if (material == JointMaterial.Steel)
        {
            var rigid = a.AddComponent<DistanceJoint2D>();
            rigid.autoConfigureDistance = false;
            rigid.distance = length;
            physical = rigid;
        }
        else
        {
            var spring = a.AddComponent<SpringJoint2D>();
            spring.autoConfigureDistance = false;
            spring.distance = length;
            physical = spring;
        }
        physical.connectedBody = b.GetComponent<Rigidbody2D>();

        var script = link.AddComponent<BaseJoint>();
        script.a = a;
        script.b = b;
        script.joint = link;
        script.Material = material;
        script._physical = physical;
        // Steel costs 30 and spring 40 per world unit of length.
        script.Cost = length * (material == JointMaterial.Steel ? 30 : 40);
        // lay the link at once, so it does not show at the origin until its first Update
        script.Update();

        return script;
    }
}
