/*
 * Handles mouse editing of a horizontal chain of blocks linked through Block.previous and
 * Block.next. A press lifts a block out of the chain, spawns a new block or loop, or changes a
 * block's count through an Up or Down button. While the button is held, the lifted item follows
 * the cursor and a marker shows where it would go. On release it is spliced in before the block
 * under the cursor, or destroyed if nothing is hit. A loop moves as one span from its head to its
 * bottom, and MoveNextBlocks re-lays the blocks after each link change so their edges touch.
 */
using UnityEngine;

public class DragDrop : MonoBehaviour
{
    /// <summary>
    /// The block being dragged; for a loop this is its bottom, not its head.
    /// </summary>
    GameObject GrabbedItem;
    GameObject DisplacedItem;
    /// <summary>
    /// head is the dragged loop's head and is null when a single block is dragged; bond is that
    /// loop's connector.
    /// </summary>
    GameObject head, bond;

    int idBlock;
    int idLoop;

    RaycastHit hit;

    public LayerMask dragMask;
    public LayerMask dropMask;

    //variables inicials colors
    int posColorArray = 0;

    Color color;

    public Color color0;
    public Color color1;
    public Color color2;
    public Color color3;
    public Color color4;
    public Color color5;

    /// <summary>
    /// Filled from color0 to color5 in Start; new loops take these colours in turn.
    /// </summary>
    Color[] colorArray = new Color[6];

    /// <summary>
    /// Insertion marker shown while dragging.
    /// </summary>
    public GameObject target;
    public GameObject baseBlock;
    public GameObject endBlock; 

    void Start()
    {
        colorArray[0] = color0;
        colorArray[1] = color1;
        colorArray[2] = color2;
        colorArray[3] = color3;
        colorArray[4] = color4;
        colorArray[5] = color5;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, dragMask))
            {
                if (hit.collider.gameObject.CompareTag("Draggable"))
                {
                    GrabbedItem = hit.collider.gameObject;
                    // A block whose bottom is set is a loop head, so clicking it selects its
                    // bottom; the head is then found again through bottom.head.
                    if (GrabbedItem.GetComponent<Block>().bottom != null)
                    {
                        GrabbedItem = GrabbedItem.GetComponent<Block>().bottom;
                    }
                    head = GrabbedItem.GetComponent<Block>().head;
                    // Single block: its neighbours are joined to each other and the blocks after
                    // the gap slide left. Both neighbours are dereferenced, so a draggable block
                    // is expected to sit between two chain members.
                    if (head == null)
                    {
                        GrabbedItem.GetComponent<Block>().previous.GetComponent<Block>().next = GrabbedItem.GetComponent<Block>().next;
                        GrabbedItem.GetComponent<Block>().next.GetComponent<Block>().previous = GrabbedItem.GetComponent<Block>().previous;
                        MoveNextBlocks(GrabbedItem.GetComponent<Block>().next, true);
                        GrabbedItem.GetComponent<Block>().previous = null;
                        GrabbedItem.GetComponent<Block>().next = null;
                        // A disabled collider cannot be hit by the drop raycasts while the block
                        // is dragged.
                        GrabbedItem.GetComponent<Collider>().enabled = false;
                    }else{
                        // Loop: the whole head-to-bottom span is cut out by joining the block
                        // before head to the block after bottom, while the inner blocks keep their
                        // links.
                        head.GetComponent<Block>().previous.GetComponent<Block>().next = GrabbedItem.GetComponent<Block>().next;
                        GrabbedItem.GetComponent<Block>().next.GetComponent<Block>().previous = head.GetComponent<Block>().previous;
                        bond = head.GetComponent<Block>().bond;
                        MoveNextBlocks(GrabbedItem.GetComponent<Block>().next, true);
                        // With head.previous and bottom.next cleared, the span is a closed list,
                        // so walks that start at head stop at the bottom.
                        head.GetComponent<Block>().previous = null;
                        GrabbedItem.GetComponent<Block>().next = null;
                        GrabbedItem.GetComponent<Collider>().enabled = false;
                        head.GetComponent<Collider>().enabled = false;
                    }
                }else if (hit.collider.gameObject.CompareTag("Spawner"))
                {
                    if (hit.collider.gameObject.name == "Loop")
                    {
                        //establir el color
                        color = colorArray[posColorArray];
                        // Colours cycle through the six entries; after index 5 the next loop gets
                        // index 0 again.
                        posColorArray++;
                        if (posColorArray >= colorArray.Length)
                        {
                            posColorArray = 0;
                        }
                        // SpawnObject must run first, because SpawnHead links to the new
                        // GrabbedItem and reuses the chosen colour.
                        SpawnObject(hit.collider.gameObject.name);
                        SpawnHead();
                    }
                    else
                    {
                        // Other spawners load a prefab with the same name as the spawner object.
                        SpawnObject(hit.collider.gameObject.name);
                    }
                }else if (hit.collider.gameObject.CompareTag("Button"))
                {
                    if (hit.collider.gameObject.name == "Up")
                    {
                        // loopNumber is copied at once rather than waiting for Block.Update, which
                        // skips the copy during a sequence.
                        hit.collider.gameObject.GetComponentInParent<Block>().number++;
                        hit.collider.gameObject.GetComponentInParent<Block>().loopNumber = hit.collider.gameObject.GetComponentInParent<Block>().number;
                    }else if (hit.collider.gameObject.name == "Down" && hit.collider.gameObject.GetComponentInParent<Block>().number > 1)
                    {
                        // Down acts only while number is above 1, so this button never takes the
                        // count below 1.
                        hit.collider.gameObject.GetComponentInParent<Block>().number--;
                        hit.collider.gameObject.GetComponentInParent<Block>().loopNumber = hit.collider.gameObject.GetComponentInParent<Block>().number;
                    }
                }                               
            }
        }

        // While held, the insertion point is found with the same rule used on release.
        if (Input.GetMouseButton(0) && GrabbedItem != null)
        {
            Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray1, out hit, Mathf.Infinity, dropMask))
            {
                GameObject tempBlock = hit.collider.gameObject;
                // A hit left of a block's centre means inserting before that block, a hit right of
                // it means inserting before its next; e.g. a block centred at x 2 hit at 1.8 is
                // the target, hit at 2.3 its next is. BaseBlock is never preceded and EndBlock is
                // never passed.
                if (hit.point.x <= tempBlock.transform.position.x)
                {
                    if (tempBlock.name == "BaseBlock")
                        tempBlock = tempBlock.GetComponent<Block>().next;                                                           
                }else if (tempBlock.name != "EndBlock")
                {
                    tempBlock = tempBlock.GetComponent<Block>().next;
                }
                // Spawner-tagged results leave the marker unchanged; otherwise the marker sits at
                // the block's left edge, one unit along negative z.
                if (tempBlock.tag != "Spawner")
                {
                    target.transform.position = tempBlock.transform.position - Vector3.right * (tempBlock.transform.localScale.x / 2) 
                                              + Vector3.back;
                    target.SetActive(true);
                }                
            }
            else
            {
                target.SetActive(false);
            }

            // A dragged loop moves by its head, and MoveNextBlocks lays the inner blocks after it
            // with colliders off, stopping at the bottom because its next is null.
            if (head != null)
            {                
                head.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -1);
                MoveNextBlocks(head.GetComponent<Block>().next, false);
            }
            else
            {                
                GrabbedItem.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -1);
            }            
        }

        if (Input.GetMouseButtonUp(0) && GrabbedItem != null)
        {
            target.SetActive(false);
            Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray2, out hit, Mathf.Infinity, dropMask))
            {
                DisplacedItem = hit.collider.gameObject;
                // Same insertion rule as during the drag, so the drop lands where the marker was
                // shown.
                if (hit.point.x <= DisplacedItem.transform.position.x)
                {
                    if (DisplacedItem.name == "BaseBlock")
                        DisplacedItem = DisplacedItem.GetComponent<Block>().next;
                }
                else if (DisplacedItem.name != "EndBlock")
                {
                    DisplacedItem = DisplacedItem.GetComponent<Block>().next;
                }

                // The single block is inserted between DisplacedItem and its previous and placed
                // flush right of that previous; then DisplacedItem and everything after it are
                // pushed right.
                if (head == null)
                {
                    GrabbedItem.GetComponent<Block>().next = DisplacedItem;
                    GrabbedItem.GetComponent<Block>().previous = DisplacedItem.GetComponent<Block>().previous;
                    GrabbedItem.GetComponent<Block>().previous.GetComponent<Block>().next = GrabbedItem;
                    DisplacedItem.GetComponent<Block>().previous = GrabbedItem;

                    GrabbedItem.transform.position = GrabbedItem.GetComponent<Block>().previous.transform.position
                                                  + Vector3.right * (GrabbedItem.GetComponent<Block>().previous.transform.localScale.x / 2)
                                                  + Vector3.right * (GrabbedItem.transform.localScale.x / 2);
                    MoveNextBlocks(DisplacedItem, true);
                    GrabbedItem.GetComponent<Collider>().enabled = true;
                    DisplacedItem = null;
                    GrabbedItem = null;
                }
                else
                {
                    // Splices the span: head takes DisplacedItem's old previous and bottom links
                    // to DisplacedItem. MoveNextBlocks from head then re-lays the span and every
                    // later block and turns their colliders back on.
                    GrabbedItem.GetComponent<Block>().next = DisplacedItem;
                    head.GetComponent<Block>().previous = DisplacedItem.GetComponent<Block>().previous;
                    head.GetComponent<Block>().previous.GetComponent<Block>().next = head;
                    DisplacedItem.GetComponent<Block>().previous = GrabbedItem;

                    head.transform.position = head.GetComponent<Block>().previous.transform.position
                                                  + Vector3.right * (head.GetComponent<Block>().previous.transform.localScale.x / 2)
                                                  + Vector3.right * (head.transform.localScale.x / 2);
                    MoveNextBlocks(head, true);
                    GrabbedItem.GetComponent<Collider>().enabled = true;
                    head.GetComponent<Collider>().enabled = true;
                    DisplacedItem = null;
                    head = null;
                    bond = null;
                    GrabbedItem = null;
                }


            }else if(head == null)
            {
                // Released over no drop target: a single block is destroyed.
                Destroy(GrabbedItem);
            }else
            {
                // A loop released outside is destroyed from head along its next links, ending at
                // the bottom because bottom.next was cleared; its Bond then destroys itself once
                // its head is gone.
                GameObject tempHead = head;
                GameObject tempObj;
                while (tempHead != null)
                {
                    tempObj = tempHead;
                    tempHead = tempHead.GetComponent<Block>().next;
                    Destroy(tempObj);
                }                
            }

        }        
    }

    /// <summary>
    /// Walks from nextBlock to the end of the list and places each block so its left edge meets its
    /// previous block's right edge; e.g. a previous block at x 2 with width 1 and a block of width
    /// 2 give x 3.5. Every visited block needs a previous. dragged sets whether their colliders are
    /// on.
    /// </summary>
    void MoveNextBlocks(GameObject nextBlock, bool dragged)
    {

        while (nextBlock != null)
        {
            nextBlock.GetComponent<Collider>().enabled = dragged;
            nextBlock.transform.position = nextBlock.GetComponent<Block>().previous.transform.position
                                              + Vector3.right * nextBlock.GetComponent<Block>().previous.transform.localScale.x / 2
                                              + Vector3.right * nextBlock.transform.localScale.x / 2;
            nextBlock = nextBlock.GetComponent<Block>().next;
        }
    }

    void SpawnObject(string name)
    {
        // The string is both the Resources path and, after the rename below, the object's name,
        // replacing the clone name Unity gives it.
        GameObject go = (GameObject)Instantiate(Resources.Load(name, typeof(GameObject)));
        if (name == "Loop")
        {
            // Loop prefabs are tinted through their first child's renderer.
            Renderer rend = go.transform.GetChild(0).GetComponent<Renderer>();
            rend.material.SetColor("_Color", color);
        }
        GrabbedItem = go;
        GrabbedItem.GetComponent<Collider>().enabled = false;
        GrabbedItem.name = name;
    }

    void SpawnHead()
    {
        // Creates the loop's head and links it into a two-block span head then bottom, with
        // head.bottom and bottom.head pointing at each other; GrabbedItem must already be the new
        // Loop.
        GameObject go = (GameObject)Instantiate(Resources.Load("Head", typeof(GameObject)));
        Renderer rend = go.transform.GetChild(0).GetComponent<Renderer>();
        rend.material.SetColor("_Color", color);
        GrabbedItem.GetComponent<Block>().head = go;
        head = GrabbedItem.GetComponent<Block>().head;
        head.GetComponent<Block>().next = GrabbedItem;
        head.GetComponent<Block>().bottom = GrabbedItem;
        head.GetComponent<Collider>().enabled = false;                
        GrabbedItem.GetComponent<Block>().previous = head;
        // SpawnBond reads head and GrabbedItem, so it runs after both are set.
        SpawnBond();
        head.name = "Head";
    }

    void SpawnBond()
    {
        bond = (GameObject)Instantiate(Resources.Load("Bond", typeof(GameObject)));
        Renderer rend = bond.GetComponent<Renderer>();
        rend.material.SetColor("_Color", color);
        bond.GetComponent<Bond>().head = head;
        // Bond reads both ends every frame to stretch between them.
        bond.GetComponent<Bond>().bottom = GrabbedItem;
        head.GetComponent<Block>().bond = bond;
        bond.name = "Bond";
    }
}
