/*
 * Hides shop plates under this object that drift out of the UI camera's view and shows them again
 * when they come back. Init caches every child CommonShopItemPlate, inactive ones included, along
 * with the UI camera; Clear stops the checks. Update rechecks only when the container has moved
 * since the last check.
 */
using UnityEngine;

public class UIPanelOffscreenDisabler : MonoBehaviour
{
    private CommonShopItemPlate[] _panels;
    private Transform _transform;
    private Vector3 _localPositionPrev;    
    private Camera _camera;
    public float viewBoundsSize = 0.2f;

    public void Init()
    {
        _panels = GetComponentsInChildren<CommonShopItemPlate>(true);
        _transform = transform;
        _camera = MainSingleton.NUI.uiCamera.cachedCamera;
    }

    public void Clear()
    {
        _panels = null;
    }
    
    void Update()
    {
        if (_panels != null && _transform != null)      // Если инициализировали и не уничтожены
        {
            // Если родитель сместился
            if ((_transform.localPosition - _localPositionPrev).sqrMagnitude > 1)
            {
                _localPositionPrev = _transform.localPosition;

                for (int i = 0; i < _panels.Length; i++)    // Блоки элементов магазина
                {
                    CommonShopItemPlate plate = _panels[i];
                    if (plate == null)
                    {
                        continue;
                    }

                    GameObject go = plate.gameObject;

                    if (go != gameObject)   // Если не родитель
                    {
                        Vector3 ourPos = _camera.WorldToViewportPoint(plate.cachedTransform.position);
                        // Viewport coordinates run from 0 to 1 across the screen; with the default
                        // margin of 0.2, a plate at x 1.1 stays active and one at x 1.3 is hidden.
                        bool screen_in = Util.InRange(ourPos.x, -viewBoundsSize, 1 + viewBoundsSize) && Util.InRange(ourPos.y, -viewBoundsSize, 1 + viewBoundsSize);

                        if (go.activeSelf != screen_in)
                        {
                            CommonShopItemPlate commonShopItemPlate = plate;
                            bool wasActive = go.activeSelf;
                            go.SetActive(screen_in);

                            // Deactivating a GameObject stops its coroutines, so a plate that
                            // comes back on screen restarts its sale timer.
                            if (!wasActive && screen_in && commonShopItemPlate.item.IsOnSale())
                            {
                                commonShopItemPlate.StartSaleTimer(commonShopItemPlate.item);                            
                            }
                        }
                    }
                }
            }
        }
    }
}
