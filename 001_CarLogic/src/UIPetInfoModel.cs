/*
 * Holds three 3D views: the selected, next and previewed pet. Each has a camera root, a model
 * anchor and a ShotPlace, all resolved by child path in Awake.
 */
using UnityEngine;

public class UIPetInfoModel : MonoBehaviour
{
    public GameObject nextPetCameraView;

    public GameObject selectPetCameraView;

    public GameObject anchorSelectedPet;
    public ShotPlace selectedShotPlace;


    public GameObject anchorNextPet;
    public ShotPlace nextPetShotPlace;

    public GameObject previewPetCameraView;

    public GameObject anchorPreviewedPet;
    public ShotPlace previewedShotPlace;

    /// <summary>
    /// Awake overwrites these public fields, and each lookup needs a child at exactly that path.
    /// </summary>
    private void Awake()
    {
        selectPetCameraView = transform.Find("_SelectPetCameraView").gameObject;
        nextPetCameraView = transform.Find("_NextPetCameraView").gameObject;
        anchorSelectedPet = transform.Find("_SelectPetCameraView/Anchor3DModel/_AnchorSelectedPet").gameObject;
        selectedShotPlace = transform.Find("_SelectPetCameraView/_SelectedShotPlace").gameObject.GetComponent<ShotPlace>();
        anchorNextPet = transform.Find("_NextPetCameraView/Anchor3DModel/_AnchorNextPet").gameObject;
        nextPetShotPlace = transform.Find("_NextPetCameraView/_NextPetShotPlace").gameObject.GetComponent<ShotPlace>();
        previewPetCameraView = transform.Find("_PreviewPetCameraView").gameObject;
        anchorPreviewedPet = transform.Find("_PreviewPetCameraView/Anchor3DModel/_AnchorPreviewedPet").gameObject;
        previewedShotPlace = transform.Find("_PreviewPetCameraView/_PreviewedShotPlace").gameObject.GetComponent<ShotPlace>();
    }

    /// <summary>
    /// Hides the three model anchors while leaving the camera views active.
    /// </summary>
    public void HideAnchor()
    {
        anchorSelectedPet.SetActive(false);
        anchorNextPet.SetActive(false);
        anchorPreviewedPet.SetActive(false);
    }
}
