/*
 * Popup that lists nationalities as checkbox rows and reports the confirmed country id through
 * OnCountrySelected. The rows are built on the first Open and reused on later opens. Select
 * records the chosen row and unchecks the others, and Confirm closes the popup before reporting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
    public class NationalityPopupBehaviour : BasePopupBehaviour
    {
        public NationalitiesListBehaviour nationalities;
        public NationalityCheckbox rowPrefab;
        public Transform list;
        public Button confirm;

        public Action<uint> OnCountrySelected;

        private List<NationalityCheckbox> rows;
        private NationalityCheckbox selected;

        protected override void Awake()
        {
            // Wired once in Awake, so the confirm button calls Confirm for the whole life of the
            // popup.
            confirm.onClick.AddListener(Confirm);
            base.Awake();
        }

        public override void Open()
        {
            base.Open();
            // Rows are built only once, so reopening keeps the earlier rows and their checked
            // state.
            if (rows != null)
            {
                return;
            }
            rows = new List<NationalityCheckbox>();
            foreach (Nationality nationality in nationalities.getAll())
            {
                NationalityCheckbox row = Instantiate(rowPrefab);
                // Passing false keeps the prefab's local layout under the list instead of
                // preserving its world position.
                row.transform.SetParent(list, false);
                row.SetValues(nationality);
                // Every row reports its check to Select, which keeps the other rows unchecked.
                row.OnChecked = Select;
                rows.Add(row);
            }
            if (rows.Count > 0)
            {
                // Presets the first row when the list is non-empty; an empty list leaves nothing
                // checked.
                rows[0].Check();
            }
        }

        private void Select(NationalityCheckbox row)
        {
            // Recorded before the others are unchecked. Unchecking a row does not clear selected
            // here.
            selected = row;
            foreach (NationalityCheckbox other in rows)
            {
                if (other != row && other.IsChecked())
                {
                    other.Uncheck();
                }
            }
        }

        public void Confirm()
        {
            // Confirm does nothing, and the popup stays open, until a row has been selected.
            if (selected == null)
            {
                return;
            }
            // Closes before invoking the callback, so a handler may reopen the popup.
            Close();
            if (OnCountrySelected != null)
            {
                OnCountrySelected(selected.countryId);
            }
        }
    }
}
