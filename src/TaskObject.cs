/*
 * Base component for an interactive task item, holding its localized texts, dialogues, target
 * areas, highlight children and physics bodies, plus empty virtual hooks that subclasses override.
 * Start lets a subclass create its objects, records their transforms, shuffles the answer order if
 * asked, builds highlight children when none exist and collects every child Rigidbody. Each
 * physics step runs the subclass hook, keeps the object inside the play area and drives a settle,
 * flip and straighten sequence after a drop. Until the task is done it also drags the bodies
 * toward MousePos and, for Move tasks, tests the current target area. DoTask and EndTask start and
 * stop dragging according to TaskMode; setting CompletedCorrectly to true reports to TaskManager,
 * and LateUpdate then raises OnTaskCompleted once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class TaskObject : MonoBehaviour
{
    protected Camera mainCamera;

    /// <summary>
    /// Transform is a reference type, so these entries follow the objects' current placement
    /// instead of keeping a snapshot of it.
    /// </summary>
    private List<Transform> _taskObjectDefaultTransform = new List<Transform>();
    public TaskPhase _taskPhase;
    private TaskMode _taskMode;

    /// <summary>
    /// One flag for each incorrect answer, which matches the two entries of _incorrectTask.
    /// </summary>
    private bool[] _incorrectAnswersUsed = new bool[2];

    [SerializeField]
    protected List<GameObject> taskObjectList;
    [SerializeField]
    private Rigidbody[] rigidbodys;
    private Material _material;
    protected Rigidbody rb;
    protected Collider _collider;
    protected bool canChangeScore = true;

    [SerializeField]
    private bool bluffObject;
    private bool _hasBeenAnsweredCorrectly;
    private bool _completedCorreclty;

    //TASKEXTREME
    public bool _RandomizeButtonOrder = false;
    /// <summary>
    /// Rebuilt by RandomizeButtonOrder: it stays empty when shuffling is off, otherwise it holds a
    /// permutation of 0 to _incorrectAnswerCount.
    /// </summary>
    public List<int> buttonOrder;

    //DRAGGINGOBJECT
    private Vector3 _prevPos;
    private Vector3 _currentPos;
    private Vector3 _deltaPos;
    private Vector3 _targetPos;
    /// <summary>
    /// Set by DoTask and cleared by EndTask; while it is true, FixedUpdate calls Drag on every
    /// physics step.
    /// </summary>
    public bool _dragObject = false;
    [SerializeField] private float _dragHeightMultiplier = 1f;

    //DIALOGUE
    [SerializeField]
    private Dialogue _correctDialogue;
    [SerializeField]
    private List<Dialogue> _incorrectDialogues;
    [SerializeField]
    private string[] _incorrectTask = new string[2];

    [SerializeField]
    private List<TargetObject> _targetObjectList;
    private TargetObject _currentTargetObject;


    //MID-CLICKING
    private Vector3 _mousePos;
    /// <summary>
    /// True while FlipObjectCoroutine is pending, so the collision freeze in FlipObject waits for
    /// it.
    /// </summary>
    private bool _flipObject = false;
    /// <summary>
    /// Raised by StopDragging after a drop and lowered once the bodies have slowed enough to start
    /// the flip.
    /// </summary>
    private bool _checkFlip = false;
    /// <summary>
    /// Raised at the end of FlipObjectCoroutine and kept on by FlipObject until every body is close
    /// to upright.
    /// </summary>
    private bool _rotateObject = false;

    public int _incorrectAnswerCount;

    [SerializeField]
    private string _taskName;
    [SerializeField]
    private string _correctTask;
    [SerializeField]
    private string _taskHint;
    [SerializeField]
    protected HighlightableObject[] highlightableObjects;
    [SerializeField]
    private bool multipleTasks = false;
    [SerializeField]
    private bool _disableCollisionAfterDone;

    /// <summary>
    /// Makes LateUpdate raise OnTaskCompleted only once; nothing here sets it back.
    /// </summary>
    private bool canInvokeTaskCompleted = true;

    #region public properties
    public static UnityAction OnTaskCompleted;

    public TaskMode TaskMode
    {
        get { return _taskMode; }
        set { _taskMode = value; }
    }
    public List<GameObject> TaskObjectList
    {
        get { return taskObjectList; }
        set { taskObjectList = value; }
    }

    /// <summary>
    /// Every assignment of true calls TaskManager.TaskCompleted, even when the task was already
    /// complete; assigning false only stores the value.
    /// </summary>
    public bool CompletedCorrectly
    {
        get => _completedCorreclty;
        set
        {
            _completedCorreclty = value;
            if (CompletedCorrectly)
            {
                TaskManager.Instance.TaskCompleted();
            }
        }
    }

    public bool HasBeenAnsweredCorrectly { get => _hasBeenAnsweredCorrectly; set => _hasBeenAnsweredCorrectly = value; }

    public bool[] InCorrectAnswersUsed { get => _incorrectAnswersUsed; set => _incorrectAnswersUsed = value; }

    public bool BluffObject { get => bluffObject; set => bluffObject = value; }

    public Dialogue CorrectDialogue { get => _correctDialogue; set => _correctDialogue = value; }

    public List<Dialogue> InCorrectDialogues { get => _incorrectDialogues; set => _incorrectDialogues = value; }

    public Vector3 MousePos { get => _mousePos; set => _mousePos = value; }

    public List<TargetObject> TargetObjectList { get => _targetObjectList; set => _targetObjectList = value; }

    public TargetObject CurrentTargetObject { get => _currentTargetObject; set => _currentTargetObject = value; }

    public Rigidbody[] RigidBodys { get => rigidbodys; set => rigidbodys = value; }

    public Vector3 PrevPos { get => _prevPos; set => _prevPos = value; }

    /// <summary>
    /// The getter returns the localized text for the stored key, while the setter stores a raw key.
    /// </summary>
    public string TaskHint { get => LocalizationManager.Instance.GetLocalization(_taskHint); set => _taskHint = value; }

    public string TaskName
    {
        get => LocalizationManager.Instance.GetLocalization(_taskName);
    }

    public string CorrectTask
    {
        get => LocalizationManager.Instance.GetLocalization(_correctTask);
    }

    public string[] IncorrectTask { get => _incorrectTask; }

    public bool MultipleTasks { get => multipleTasks; set => multipleTasks = value; }

    public bool CheckFlip { get => _checkFlip; set => _checkFlip = value; }
    #endregion

    /// <summary>
    /// Runs in the editor; Array.Resize keeps existing entries, cutting extra ones or padding with
    /// nulls.
    /// </summary>
    private void OnValidate()
    {
        if (_incorrectTask.Length != 2)
            System.Array.Resize(ref _incorrectTask, 2);
        if (_incorrectTask.Length != 2)
            System.Array.Resize(ref _incorrectAnswersUsed, 2);
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        _collider = GetComponent<Collider>();
        mainCamera = Camera.main;
        // The highlight material given to generated highlight children; Resources.Load returns
        // null when no asset by that name exists.
        _material = Resources.Load<Material>("HightlightMaterial");
    }

    void Start()
    {
        // The subclass hook runs first so that objects it creates are already in TaskObjectList
        // when SetDefaultTransforms reads it.
        CreateObjects();
        SetDefaultTransforms();
        RandomizeButtonOrder();

        highlightableObjects = GetComponentsInChildren<HighlightableObject>();
        if (highlightableObjects.Length == 0)
        {
            CreateHighlightableObject();
        }

        // Replaces the serialized array; GetComponentsInChildren includes this object's own
        // Rigidbody.
        rigidbodys = GetComponentsInChildren<Rigidbody>();

        PrevPos = this.transform.position;
    }


    private void FixedUpdate()
    {
        // These three steps run even after completion, so finished objects still settle, stay in
        // bounds and get straightened.
        ChildUpdate();
        CheckIfOutOfBounds();
        FlipObject();

        if (CompletedCorrectly)
        {
            return;
        }

        if (_dragObject)
        {
            _rotateObject = false;
            Drag(MousePos);

        }
        // The target area is only tested for Move tasks that have a current target chosen through
        // ChangeCurrentTargetObject.
        if (CompletedCorrectly == false && _currentTargetObject != null && this.TaskMode == TaskMode.Move)
        {
            CheckIfObjectsInArea();
        }

    }

    private void LateUpdate()
    {
        // Invoke is called without a null check, so OnTaskCompleted needs a subscriber before any
        // task completes.
        if (CompletedCorrectly && canInvokeTaskCompleted)
        {
            canInvokeTaskCompleted = false;
            OnTaskCompleted.Invoke();
        }
    }

    public virtual void CreateObjects()
    {

    }

    public virtual void ChildUpdate()
    {

    }

    public virtual void HideObjects()
    {

    }

    private void SetDefaultTransforms()
    {
        if (TaskObjectList.Count > 0)
        {
            for (int i = 0; i < TaskObjectList.Count; i++)
            {
                Transform transform = TaskObjectList[i].gameObject.transform;
                _taskObjectDefaultTransform.Add(transform);
            }
        }
    }


    /// <summary>
    /// Builds an invisible copy of this object's own mesh at the same pose, using the highlight
    /// material; the HighlightableObject later switches the renderer on and off. A MeshFilter must
    /// be present on this object.
    /// </summary>
    private void CreateChildObject(int index)
    {
        GameObject childObject = new GameObject();
        childObject.transform.parent = this.transform;
        childObject.transform.position = this.transform.position;
        childObject.transform.rotation = this.transform.rotation;
        childObject.transform.localScale = Vector3.one;

        MeshRenderer renderer = childObject.AddComponent<MeshRenderer>();
        MeshFilter filter = childObject.AddComponent<MeshFilter>();
        filter.mesh = this.GetComponent<MeshFilter>().mesh;
        renderer.material = _material;
        renderer.enabled = false;
        HighlightableObject highlightableObject = childObject.AddComponent<HighlightableObject>();
        highlightableObjects[index] = highlightableObject;
    }

    /// <summary>
    /// Each object fails when its containment differs from InsideArea while it is within extents of
    /// the centre, or when InsideArea is set and it lies beyond extents. With InsideArea true and
    /// extents 4, an object 5 away fails. With it false, an object inside the bounds 3 away fails.
    /// An empty list completes at once. Until some object fails no more, this runs every physics
    /// step.
    /// </summary>
    bool CheckIfObjectsInArea()
    {
        var previousInArea = _currentTargetObject.InsideArea;
        var extents = _currentTargetObject.ObjectCollider.bounds.extents.x;

        foreach (var otherObject in taskObjectList)
        {
            var distance = Vector3.Distance(_currentTargetObject.transform.position, otherObject.transform.position);
            if ((_currentTargetObject.ObjectCollider.bounds.Contains(otherObject.transform.position) != previousInArea) && distance < extents || (_currentTargetObject.InsideArea && distance > extents))
            {
                return false;
            }
        }
        TaskMoveCompleted();
        return true;
    }

    void CheckIfOutOfBounds()
    {
        // Below y -15 the object is dropped 25 above whatever a downward ray from y 50 hits; if
        // the ray hits nothing, hit.point stays zero and the object goes to (0, 25, 0).
        if (this.transform.position.y < -15)
        {
            RaycastHit hit;
            Vector3 posBeforeDrop = this.transform.position;
            posBeforeDrop.y = 50;
            Physics.Raycast(posBeforeDrop, Vector3.down, out hit, 100);
            this.transform.position = hit.point + (Vector3.up * 25);
        }

        var pos = this.transform.position;
        // Only x and z are clamped to 0–1000; height is left to the check above.
        pos.x = Mathf.Clamp(pos.x, 0, 1000);
        pos.z = Mathf.Clamp(pos.z, 0, 1000);

        this.transform.position = pos;
    }

    protected void RandomizeButtonOrder()
    {
        buttonOrder = new List<int>();
        if (!_RandomizeButtonOrder)
            return;
        // Rejection sampling: draws repeat until each value from 0 to _incorrectAnswerCount
        // appears once. Random.Range with ints excludes its upper bound, hence the +1; a count of
        // 2 gives three entries such as [2, 0, 1].
        while (buttonOrder.Count < _incorrectAnswerCount + 1)
        {
            int randomNumber = Random.Range(0, _incorrectAnswerCount + 1);
            if (!buttonOrder.Contains(randomNumber))
            {
                buttonOrder.Add(randomNumber);
            }
        }
    }

    public virtual void CreateHighlightableObject()
    {
        if (this.transform.childCount > 0)
        {
            // Sized before the loop, as each created child adds to childCount.
            highlightableObjects = new HighlightableObject[this.transform.childCount];
            for (int i = 0; i < highlightableObjects.Length; i++)
            {
                // Each highlight child copies this object's own mesh, not the mesh of the child at
                // that index.
                CreateChildObject(i);
            }
        }
        else
        {
            highlightableObjects = new HighlightableObject[1];
            CreateChildObject(0);
        }
    }

    public virtual void UpdateHighlights()
    {
    }

    public virtual void TaskMoveCompleted() { }

    public virtual void TaskBuildCompleted() { }

    public virtual void TaskDigCompleted() { }

    public virtual void CheckSelect() { }

    public void Drag(Vector3 hitPoint)
    {
        Vector3 velocity = new Vector3();
        RaycastHit hit;

        // Removes target, task and Ignore Raycast layers, so the ray hits the ground beneath and
        // not the dragged bodies, which are moved to Ignore Raycast below.
        int layerMask =
            ~(LayerMask.GetMask("TargetObject") |
            LayerMask.GetMask("TaskObject") |
            LayerMask.GetMask("Ignore Raycast"));

        if (Physics.Raycast(mainCamera.ScreenPointToRay(hitPoint), out hit, 1000, layerMask))
        {
            foreach (var rb in rigidbodys)
            {
                rb.useGravity = false;
                // Speed is 2.5 times the distance, clamped at 100: a body 10 units from the hit
                // point moves at 25, and from 40 units on at 100.
                velocity = Vector3.Normalize(hit.point - rb.gameObject.transform.position) * Mathf.Clamp(Vector3.Distance(hit.point, rb.gameObject.transform.position) * 2.5f, 0, 100);
                rb.velocity = velocity;
                rb.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

                var extents = rb.GetComponent<Collider>().bounds.size.y;
                // Hover height is the collider's height but never under 5.
                extents = (extents >= 5f) ? extents : 5f;
                Vector3 posBeforeDrop = hit.point;
                RaycastHit groundHit;
                Physics.Raycast(posBeforeDrop + (Vector3.up * 50), Vector3.down, out groundHit, 100, layerMask);
                posBeforeDrop.y = groundHit.point.y + extents;
                // Eases 5% of the remaining way each physics step; if the ground ray misses,
                // groundHit.point is zero and the target height is just the hover height.
                rb.gameObject.transform.position = Vector3.Lerp(rb.gameObject.transform.position, posBeforeDrop, 0.05f);
            }
        }
    }

    public void StopDragging()
    {
        foreach (var rb in rigidbodys)
        {
            rb.constraints = RigidbodyConstraints.None;
            rb.useGravity = true;
            // Layer 10 is given by number, not looked up by name as in Drag.
            rb.gameObject.layer = 10;
        }
        // Starts the settle check that FlipObject runs in FixedUpdate.
        CheckFlip = true;
    }

    public void FlipObject()
    {
        // Debug lines show only in the editor's Scene view and last one second each.
        foreach (var rb in rigidbodys)
            Debug.DrawLine(rb.transform.position, rb.transform.position + (Vector3.down * 5), Color.red, 1);

        if (CheckFlip)
        {
            Vector3 averageVelocity = Vector3.zero;
            for (int i = 0; i < rigidbodys.Length; i++)
            {
                averageVelocity += rigidbodys[i].velocity;
            }

            averageVelocity /= rigidbodys.Length;

            // Waits for the average speed of all bodies to drop below 1 before judging whether
            // they landed upside down.
            if (averageVelocity.magnitude < 1)
            {
                CheckFlip = false;
                _flipObject = true;
                StartCoroutine(FlipObjectCoroutine());
            }
        }

        if (_rotateObject)
        {
            // Straightening goes on until every body is within 5 degrees of upright.
            _rotateObject = false;
            foreach (var rb in rigidbodys)
            {
                // Get the current rotation of the object
                Vector3 eulerRotation = rb.rotation.eulerAngles;

                // Force the X and Z axis to 0 degrees
                Vector3 targetRotation = new Vector3(0f, eulerRotation.y, 0f);

                // Rotate the object to the new Euler angles
                rb.transform.rotation = Quaternion.RotateTowards(Quaternion.Euler(eulerRotation), Quaternion.Euler(targetRotation), 5);

                // RotateTowards turns at most 5 degrees per step and the test is strict, so a
                // 30-degree tilt takes six steps: after five it is exactly 5 and still fails.
                if (Quaternion.Angle(rb.rotation, Quaternion.Euler(targetRotation)) < 5)
                {
                    rb.constraints = RigidbodyConstraints.FreezeRotation;
                }
                else
                {
                    _rotateObject = true;
                }
            }
        }


        // After completion, any body that is slow and has ground within 3 units below is frozen
        // and its collider turned off; this is re-checked every step.
        if (_disableCollisionAfterDone && !_flipObject && !_rotateObject && CompletedCorrectly)
        {
            foreach (var rb in rigidbodys)
            {
                if (rb.velocity.magnitude <= 1 && Physics.Raycast(rb.transform.position, Vector3.down, 3))
                {
                    rb.constraints = RigidbodyConstraints.FreezeAll;
                    rb.GetComponent<Collider>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time. A dot below 0.9 means the body's up axis is tilted more
    /// than about 26 degrees; such bodies get an upward velocity change of 10 to flip them, and
    /// straightening starts 0.25 seconds later.
    /// </summary>
    private IEnumerator FlipObjectCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var rb in rigidbodys)
        {
            if (Vector3.Dot(rb.rotation * Vector3.up, Vector3.up) < 0.9f)
            {
                rb.velocity = Vector3.zero;
                rb.AddForce(Vector3.up * 10, ForceMode.VelocityChange);
            }
        }

        yield return new WaitForSeconds(0.25f);
        _rotateObject = true;
        _flipObject = false;
    }

    /// <summary>
    /// With true it drags toward the raycast hit at once, without a layer mask, snapping height to
    /// 5 above the hit instead of easing. With false it restores the bodies but, unlike
    /// StopDragging, does not start the flip check.
    /// </summary>
    public virtual void DragObject(bool state, Vector3 mousePos)
    {
        if (state)
        {
            Vector3 velocity = new Vector3();
            RaycastHit hit;

            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 1000))
            {
                foreach (var rb in rigidbodys)
                {
                    rb.useGravity = false;
                    velocity = Vector3.Normalize(hit.point - rb.gameObject.transform.position) * Mathf.Clamp(Vector3.Distance(hit.point, rb.gameObject.transform.position) * 2.5f, 0, 100);
                    rb.velocity = velocity;
                    Vector3 posBeforeDrop = rb.gameObject.transform.position;
                    posBeforeDrop.y = hit.point.y + 5;
                    rb.gameObject.transform.position = posBeforeDrop;
                    rb.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                }
            }
        }
        else
        {
            foreach (var rb in rigidbodys)
            {
                rb.constraints = RigidbodyConstraints.None;
                rb.useGravity = true;
                rb.gameObject.layer = 10;
            }
        }
    }

    /// <summary>
    /// Answer hooks, empty in the base class and filled in by subclasses.
    /// </summary>
    public virtual void ExecuteCorrect() { }
    public virtual void ExecuteIncorrect1() { }
    public virtual void ExecuteIncorrect2() { }
    public virtual void ExecuteIncorrect3() { }

    public void SelectObject()
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            highlightableObjects[i].ShowSelection();
        }
    }

    /// <summary>
    /// Only highlight children whose ParentObject matches get ShowHighlight, not ShowSelection.
    /// </summary>
    public void SelectObject(GameObject selectedObject)
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            if (highlightableObjects[i].ParentObject == selectedObject)
            {
                highlightableObjects[i].ShowHighlight();
            }
        }
    }

    public void HighlightObject()
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            highlightableObjects[i].ShowHighlight();
        }
    }

    public void HighlightObject(GameObject selectedObject)
    {

        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            if (highlightableObjects[i].ParentObject == selectedObject)
            {
                highlightableObjects[i].ShowHighlight();
            }
        }
    }

    /// <summary>
    /// Resets TaskMode on this object only; TaskManager's own mode is reset separately.
    /// </summary>
    public virtual void DeselectObject()
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            highlightableObjects[i].HideMaterial();
        }
        TaskMode = TaskMode.None;
    }

    public void HideMaterial()
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            highlightableObjects[i].HideMaterial();
        }
    }

    public void DeselectObject(GameObject selectedObject)
    {
        for (int i = 0; i < highlightableObjects.Length; i++)
        {
            if (highlightableObjects[i].ParentObject == selectedObject)
            {
                highlightableObjects[i].HideMaterial();
            }
        }
    }

    public void DoTask()
    {
        // Only None and Move change state here; Create and ReplaceParent, and any mode without a
        // case, leave everything as it is.
        switch (this.TaskMode)
        {
            case TaskMode.Create:
                break;
            case TaskMode.ReplaceParent:
                break;
            case TaskMode.None:
                _dragObject = false;
                break;
            case TaskMode.Move:
                _dragObject = true;
                UIManager.Instance.UpdateCursorDragAndDrobState(true);
                break;
        }
    }

    public virtual void EndTask()
    {
        // Only Move does any work; ending a task in None mode does nothing.
        switch (this.TaskMode)
        {
            case TaskMode.Create:
                break;
            case TaskMode.ReplaceParent:
                break;
            case TaskMode.Move:
                _dragObject = false;
                StopDragging();
                UIManager.Instance.UpdateCursorDragAndDrobState(false);
                break;
        }
    }

    /// <summary>
    /// Selects the target at index and deselects all others; an index out of range deselects every
    /// target and keeps the previous current target.
    /// </summary>
    public void ChangeCurrentTargetObject(int index)
    {
        for (int i = 0; i < _targetObjectList.Count; i++)
        {
            if (i == index)
            {
                _currentTargetObject = _targetObjectList[i];
                _targetObjectList[i].TaskObject = this;
                _targetObjectList[i].SelectObject();
            }
            else
            {
                _targetObjectList[i].DeselectObject();
            }
        }
    }

    public void DeselectTargetObjects()
    {
        for (int i = 0; i < _targetObjectList.Count; i++)
        {
            _targetObjectList[i].DeselectObject();
        }
    }

    public virtual void ExecuteTaskDelayed()
    {

    }
}
