/*
 * Tracks edits on the linked-student page for one student–contact link, held in pageData.
 * ControlDataChanged works row by row. Guid.Empty refreshes every visible row, and a control's Id
 * refreshes only that control. Each handled row resets its colour, copies any picker selection
 * into the matching New field, and turns orange when the New value differs from the original. The
 * emergency-contact row also decides whether the calling-order picker can be used.
 */
using System;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    /// <summary>
    /// This page is used for the Update stuents page.This display for seperate sperate parent control.
    /// </summary>
    public partial class HouseholdParentContctLinkedStudent : ContentPage
    {
        /// <summary>
        /// Rows whose height is 0 are skipped. Any exception ends the refresh silently, leaving
        /// later rows with their previous colour.
        /// </summary>
        private void ControlDataChanged(Guid ControlId)
        {
            try
            {
                if (rowRelationship.Height.Value != 0)
                {
                    // CompareTo returning 0 means the Guids are equal. The method is called with
                    // Guid.Empty to refresh all rows, or with a single control's Id.
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.RelationshipPicker.Id) == 0)
                    {
                        // The pattern match leaves RelationshipNew unchanged when no lookup item
                        // is selected, so the comparison below uses the last stored value.
                        if (this.RelationshipPicker.SelectedItem is LookUpData relationshipItem)
                        {
                            this.pageData.RelationshipNew = relationshipItem.Id;
                        }
                        this.RelationshipPicker.BackgroundColor = Color.Transparent;
                        if (this.pageData.Relationship != this.pageData.RelationshipNew)
                        {
                            this.RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;                            
                        }
                    }
                }
                if (rowPrimaryContact.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.PrimaryContact.Id) == 0)
                    {
                        this.PrimaryContact.BackgroundColor = Color.Transparent;
                        
                        if (this.pageData.PrimaryContact != this.pageData.PrimaryContactNew)
                        {
                            this.PrimaryContact.BackgroundColor = IxroliaColors.IxroliaOrange;                   
                        }
                    }
                }
                if (rowLivesWith.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.LivesWith.Id) == 0)
                    {
                        this.LivesWith.BackgroundColor = Color.Transparent;
                        if (this.pageData.LivesWith != this.pageData.LivesWithNew)
                        {
                            this.LivesWith.BackgroundColor = IxroliaColors.IxroliaOrange;                         
                        }
                    }
                }
                if (rowEmergencyCt.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.EmergencyContact.Id) == 0)
                    {
                        this.EmergencyContact.BackgroundColor = Color.Transparent;
                        if (this.pageData.EmergencyContact != this.pageData.EmergencyContactNew)
                        {
                            this.EmergencyContact.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                        // The calling-order picker is enabled only while EmergencyContactNew is
                        // true, and this runs whenever the emergency row is refreshed. For
                        // example, turning the emergency-contact flag off disables the picker but
                        // keeps its selected value.
                        if (this.pageData.EmergencyContactNew)
                        {
                            this.CallingOrderPicker.IsEnabled = true;
                        }
                        else
                        {
                            this.CallingOrderPicker.IsEnabled = false;
                        }
                    }
                }
                if (rowCallingSeq.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.CallingOrderPicker.Id) == 0)
                    {
                        // The calling order stores the selected item's Id, and nothing changes
                        // when the selection is empty.
                        if (this.CallingOrderPicker.SelectedItem is LookUpData callingOrderItem)
                        {
                            this.pageData.CallingSequenceNew = callingOrderItem.Id;
                        }
                        this.CallingOrderPicker.BackgroundColor = Color.Transparent;

                        // Compared without trimming, so padding differences count as a change.
                        if (this.pageData.CallingSequence != this.pageData.CallingSequenceNew)
                        {
                            this.CallingOrderPicker.BackgroundColor = IxroliaColors.IxroliaOrange;                      
                        }
                    }
                }
                // The guardian, pick-up, custody and restricted rows only compare the original and
                // New flags. This method writes none of those values.
                if (rowIsGuardian.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.IsGuardian.Id) == 0)
                    {
                        this.IsGuardian.BackgroundColor = Color.Transparent;

                        if (this.pageData.IsGuardian != this.pageData.IsGuardianNew)
                        {
                            this.IsGuardian.BackgroundColor = IxroliaColors.IxroliaOrange;                         
                        }
                    }
                }
                if (rowCanPickUp.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.CanPickUp.Id) == 0)
                    {
                        this.CanPickUp.BackgroundColor = Color.Transparent;
                        if (this.pageData.CanPickUp != this.pageData.CanPickUpNew)
                        {
                            this.CanPickUp.BackgroundColor = IxroliaColors.IxroliaOrange;                         
                        }
                    }
                }
                if (rowHasCustody.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.HasCustody.Id) == 0)
                    {
                        this.HasCustody.BackgroundColor = Color.Transparent;

                        if (this.pageData.HasCustody != this.pageData.HasCustodyNew)
                        {
                            this.HasCustody.BackgroundColor = IxroliaColors.IxroliaOrange;                       
                        }
                    }
                }
                if (rowRestricted.Height.Value != 0)
                {
                    if (ControlId.CompareTo(Guid.Empty) == 0 || ControlId.CompareTo(this.Restricted.Id) == 0)
                    {
                        this.Restricted.BackgroundColor = Color.Transparent;
                        if (this.pageData.Restricted != this.pageData.RestrictedNew)
                        {
                            this.Restricted.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


        }

    }
}
