/*
 * Extracts a billet from a mould in four steps: apply the nippers, click to open the form, pour
 * water with the bucket tool, then click the revealed billet to receive it. Each zone is shown
 * only when the previous animation finishes, which enforces this order. The form sprite is hidden
 * when the form opens, and the cold detail sprite is hidden when the billet is taken.
 */
using System;
using UnityEngine;

public class Scene_19_iz_form : ZoomSceneTool 
{
    [SerializeField] private CompositionSequence m_animApplyNippers;
    [SerializeField] private CompositionSequence m_animApplyWater;
    [SerializeField] private CompositionSequence m_animFormOpen;

    [SerializeField] private Sprite m_layerForm;
    [SerializeField] private Sprite m_detailCold;

    [SerializeField] private ActiveZone m_zoneApplyNippers;
    [SerializeField] private ActiveZone m_zoneApplyWater;
    [SerializeField] private ActiveZone m_zoneOpenForm;
    [SerializeField] private ActiveZone m_zoneFindBillet;

    public override void Awake()
    {
        base.Awake();

        // Only the nippers zone is left active; the open, water and billet zones wait for their
        // earlier steps.
        m_animApplyNippers.Stop();
        m_animApplyWater.StopAndHide();
        m_animFormOpen.StopAndHide();

        m_zoneApplyWater.Hide();
        m_zoneOpenForm.Hide();
        m_zoneFindBillet.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyNippers, "19_iz_form_need_nipplers");
        
        AddApplyToolTask("09_nippers", m_zoneApplyNippers, task => 
        {
			if(!task.complete){
				m_zoneApplyNippers.Hide();
				m_animApplyNippers.Play();
				AudioSystem.PlaySound("19/19_iz_tools_cut");
				m_animApplyNippers.onFinish += finish => 
				{
					// The open-form zone appears only after the cutting animation ends.
					m_zoneOpenForm.Show();
				};
			}else{
				m_zoneApplyNippers.Hide();
                m_animApplyNippers.Rewind(true);
				m_zoneOpenForm.Show();
			}
        });
        
		AddTriggerTask(m_zoneOpenForm, task => 
		{
			if(!task.complete){
				m_zoneOpenForm.Hide();
				// The static form layer is hidden so the opening animation replaces it.
				m_layerForm.Hide();
				m_animApplyNippers.StopAndHide();
				m_animFormOpen.ShowAndPlay();
				AudioSystem.PlaySound("19/19_iz_open_form");
				m_animFormOpen.onFinish += finish => { m_zoneApplyWater.Show(); };
			}else{
				m_zoneOpenForm.Hide();
				m_layerForm.Hide();
				m_animApplyNippers.StopAndHide();
                m_animFormOpen.Show();
                m_animFormOpen.Rewind(true);
				m_zoneApplyWater.Show();
			}
		});
        
        ShowTipOnClick(m_zoneApplyWater, "19_iz_form_need_water");
        
        AddApplyToolTask("19_bucket_water", m_zoneApplyWater, task => 
        {
			if(!task.complete){
				m_zoneApplyWater.Hide();
				// The open-form animation is hidden and the water animation takes its place.
				m_animFormOpen.StopAndHide();
				m_animApplyWater.ShowAndPlay();
				AudioSystem.PlaySound("19/19_iz_water");
				m_animApplyWater.onFinish += finish => { m_zoneFindBillet.Show(); };
			}else{
				m_zoneApplyWater.Hide();
				m_animFormOpen.StopAndHide();
                m_animApplyWater.Show();
                m_animApplyWater.Rewind(true);
				m_zoneFindBillet.Show();				
			}
        }); 
        
        // This last step has no branch on task.complete, uses a hand cursor, and disables the
        // scene once the tool screen's callback runs.
        AddTriggerTask(m_zoneFindBillet, task => 
        {
			m_zoneFindBillet.Hide();
			m_detailCold.Hide();
			ToolFoundScreen.Show(Tools.Add("20_billet"), tfs => Disable());
		}, Cursor.Type.Hand);
        
    }

}
