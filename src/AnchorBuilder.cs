using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

/// <summary>
/// Turns the pointer into build steps while building: selecting anchors, adding anchors and
/// joints, wheels and rockets. Works through the handler's lists and checks.
/// </summary>
public class AnchorBuilder
{
    private static PhysicsMaterial2D _anchorMaterial;

    private BuildingHandler _handler;

    // the preview being placed while the pointer is held (an anchor, a wheel or a rocket)
    private GameObject _shadow;
    // the link of a shadow anchor, and the anchor that was selected when it was made
    private BaseJoint _shadowJoint;
    private GameObject _previous;

    private static PhysicsMaterial2D AnchorMaterial
    {
        get
        {
            if (_anchorMaterial == null)
            {
                _anchorMaterial = Resources.Load<PhysicsMaterial2D>("PhysicMaterials/Anchor");
            }
            return _anchorMaterial;
        }
    }

    public AnchorBuilder(BuildingHandler handler)
    {
        _handler = handler;
    }

    // called every frame while building; gives the step built on this frame, else null
    public Process DoAction(Vector3 position, bool pressing, bool clickDown, bool clickUp)
    {
        if (clickDown)
        {
            return Press(position);
        }
        if (pressing && _shadow != null && _shadow.GetComponent<Anchor>() != null)
        {
            // The shadow anchor follows the pointer, and the mark shows whether it may stay there.
            _shadow.transform.position = position;
            _handler.UpdateSelectionMark();
        }
        if (clickUp && _shadow != null)
        {
            return Release();
        }
        return null;
    }

    private Process Press(Vector3 position)
    {
        var selected = _handler.SelectedAnchor;
        var anchor = _handler.CheckHitTest(position.x, position.y, 0, true, false).FirstOrDefault(h => h.GetComponent<Anchor>() != null && !h.GetComponent<Anchor>().IsShadow);

        if (anchor == null)
        {
            // Pressing on an empty spot starts a new anchor joined to the selected one.
            if (_handler.Action == ActionType.Anchor && selected != null)
            {
                _previous = selected;
                _shadow = CreateAnchor(position, true);
                _shadowJoint = Join(selected, _shadow, _handler.JMaterial);
                _handler.SelectedAnchor = _shadow;
            }
            return null;
        }

        _handler.SelectedAnchor = anchor;
        if (_handler.Action == ActionType.Anchor)
        {
            // A tap on another anchor joins the two, unless they are joined already.
            if (selected != null && selected != anchor && !_handler.AllJoints.Any(j => (j.a == selected && j.b == anchor) || (j.a == anchor && j.b == selected)))
            {
                _handler.PlayOneShot(_handler.BuildSound);
                return new Process { AddedJoint = Join(selected, anchor, _handler.JMaterial) };
            }
        }
        else if (!_handler.Wheels.Concat(_handler.Rockets).Any(p => p.GetComponent<HingeJoint2D>().connectedBody.gameObject == anchor))
        {
            // A free anchor shows the shadow of the part until the pointer is released.
            if (_handler.Action == ActionType.Rocket)
            {
                if (_handler.Rockets.Count < GameManager.Instance.GetRocketLimit(GameManager.Instance.Planet, GameManager.Instance.Stage))
                {
                    _shadow = CreateRocket(anchor, true);
                }
            }
            else
            {
                _shadow = CreateWheel(anchor, _handler.Action == ActionType.Wheel, true);
            }
        }
        _handler.PlayOneShot(_handler.TapSound);
        return null;
    }

    private Process Release()
    {
        var shadow = _shadow;
        _shadow = null;
        var position = shadow.transform.position;

        if (shadow.GetComponent<Anchor>() != null)
        {
            // The shadow's link goes; where the spot is allowed the shadow becomes real, joined
            // anew at the distance where it was let go, else it goes too.
            _handler.AllJoints.Remove(_shadowJoint);
            Object.Destroy(_shadowJoint.joint);
            if (!_handler.IsFreeArea(position.x, position.y) || !IsClear(position))
            {
                _handler.Anchors.Remove(shadow);
                Object.Destroy(shadow);
                _handler.SelectedAnchor = _previous;
                return null;
            }
            shadow.AddComponent<CircleCollider2D>().sharedMaterial = AnchorMaterial;
            shadow.GetComponent<Anchor>().startX = position.x;
            shadow.GetComponent<Anchor>().startY = position.y;
            var joint = Join(_previous, shadow, _handler.JMaterial);
            _handler.PlayOneShot(_handler.BuildSound);
            return new Process { AddedObject = shadow, AddedJoint = joint };
        }

        if (!IsClear(position))
        {
            Object.Destroy(shadow);
            return null;
        }
        if (shadow.GetComponent<Rocket>() != null)
        {
            shadow.GetComponent<Rocket>().CreateCollider();
            _handler.Rockets.Add(shadow);
        }
        else
        {
            shadow.GetComponent<Wheel>().CreateCollider();
            _handler.Wheels.Add(shadow);
        }
        // the mark grows to the new part
        _handler.UpdateSelectionMark();
        _handler.PlayOneShot(_handler.BuildSound);
        return new Process { AddedObject = shadow };
    }

    // the tool's room around the point holds nothing but anchors (the rule the mark is coloured by)
    private bool IsClear(Vector3 position)
    {
        var hits = _handler.CheckHitTest(position.x, position.y, Utils.GetRadiusOfAction(_handler.Action), false, true);
        return hits.Count == 0 || hits.Any(h => h.GetComponent<Anchor>() != null);
    }

    private GameObject CreateAnchor(Vector3 position, bool shadowModel)
    {
        var anchor = new GameObject { tag = "anchor" };
        anchor.transform.position = position;

        var renderer = anchor.AddComponent<SpriteRenderer>();
        renderer.sortingOrder = 2;
        renderer.sprite = Utils.AnchorTexture;
        // frozen while building
        anchor.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

        var script = anchor.AddComponent<Anchor>();
        script.startX = position.x;
        script.startY = position.y;

        // Shadow models get no collider, which is what IsShadow checks.
        if (!shadowModel)
        {
            anchor.AddComponent<CircleCollider2D>().sharedMaterial = AnchorMaterial;
        }
        // Shadows are listed too; CheckHitTest skips them.
        _handler.Anchors.Add(anchor);
        return anchor;
    }

    private BaseJoint Join(GameObject a, GameObject b, JointMaterial material)
    {
        var joint = BaseJoint.CreateJoint(a, b, material);
        _handler.AllJoints.Add(joint);
        return joint;
    }

    private static GameObject CreateWheel(GameObject anchor, bool isMotored, bool shadowModel)
    {
        var wheel = Wheel.CreateWheel(anchor, isMotored, shadowModel);
        // frozen while building
        wheel.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        return wheel;
    }

    private static GameObject CreateRocket(GameObject anchor, bool shadowModel)
    {
        var rocket = Rocket.CreateRocket(anchor, shadowModel);
        // frozen in place while building, as Rocket.ReturnPosition does
        rocket.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
        return rocket;
    }

    // rebuilds a saved vehicle; loaded parts are not recorded for Undo
    public void LoadStage(List<AnchorData> anchors, List<WheelData> wheels, List<JointData> joints, List<RocketData> rockets)
    {
        var fixedAnchors = _handler.Anchors.Where(a => a.GetComponent<Anchor>().IsFixed).ToList();
        // saved ids to the rebuilt anchors
        var rebuilt = new Dictionary<int, GameObject>();
        foreach (var data in anchors)
        {
            // A fixed anchor is already there, so it is matched rather than made again.
            rebuilt[data.Id] = data.IsFixed ? Nearest(fixedAnchors, data.X, data.Y) : CreateAnchor(new Vector3(data.X, data.Y, 0), false);
        }
        foreach (var data in joints)
        {
            Join(rebuilt[data.A], rebuilt[data.B], data.Material);
        }
        foreach (var data in wheels)
        {
            _handler.Wheels.Add(CreateWheel(Nearest(_handler.Anchors, data.X, data.Y), data.IsMotored, false));
        }
        foreach (var data in rockets)
        {
            var rocket = CreateRocket(Nearest(_handler.Anchors, data.X, data.Y), false);
            rocket.GetComponent<Rocket>().SetRotation(data.Rotation);
            _handler.Rockets.Add(rocket);
        }
    }

    private static GameObject Nearest(List<GameObject> anchors, float x, float y)
    {
        return anchors.OrderBy(a => (a.transform.position - new Vector3(x, y, 0)).sqrMagnitude).First();
    }
}
