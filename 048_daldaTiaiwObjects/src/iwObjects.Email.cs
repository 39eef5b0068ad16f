/*
 * Exposes e-mail metadata held in REST contract objects through the IW e-mail interfaces.
 * WEmailDocument wraps an EmailProfile and translates its address and attachment arrays. Its
 * getters wrap each stored REST item in a new WEmailAddress or WEmailAttachment, and its setters
 * copy the interface values into new REST items. WEmailAddress and WEmailAttachment keep a
 * reference to the REST item they wrap, so their setters write straight into it. A null array
 * reads as an empty array, and assigning null stores an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Registered for COM under this GUID and ProgId; ClassInterfaceType.None exposes only the
    /// implemented interfaces, so COM clients reach members through them.
    /// </summary>
    [ComVisible(true)]
    [Guid("3D739048-D33D-4E9A-81F6-7001A71055AF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WEmailDocument")]
    public class WEmailDocument : WDocument, IWEmailProfile
    {
        private EmailProfile Profile { get; }
        public WEmailDocument()
        {
            // An empty profile means every property can be read and set before any data is
            // supplied.
            Profile = new EmailProfile();
        }

        /// <summary>
        /// The base constructor receives input before these checks run; afterwards only an
        /// EmailProfile is accepted, and any other type raises ArgumentException.
        /// </summary>
        public WEmailDocument(object input, string serverUrl) : base(input, serverUrl)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (input is EmailProfile emailObject)
            {
                Profile = emailObject;
            }
            else
            {
                throw new ArgumentException("invalid type", nameof(input));
            }
        }

        public string MsgId
        {
            get => Profile.MsgId;

            set => Profile.MsgId = value;
        }

        public string Subject
        {
            get => Profile.Subject;

            set => Profile.Subject = value;
        }

        public DateTime SentDate
        {
            get => Profile.SentDate;
            
            // Stored in UTC: setting 10:00 local time at UTC+2 stores 08:00 with Kind Utc, a value
            // already in UTC is unchanged, and an Unspecified one is treated as local. The getter
            // returns the stored UTC value.
            set => Profile.SentDate = value.ToUniversalTime();
        }

        public DateTime ReceivedDate
        {
            get => Profile.ReceivedDate;

            set => Profile.ReceivedDate = value.ToUniversalTime();
        }

        public IWEmailAddress[] From
        {
            get
            {
                // Every read builds a new array of new wrappers; replacing an element in it
                // changes nothing, but setting Name or Address on a wrapper writes through to the
                // shared REST object.
                List<IWEmailAddress> addressList = new List<IWEmailAddress>();
                if (Profile.From != null)
                {
                    foreach (WRestEmailAddress address in Profile.From)
                    {
                        addressList.Add(new WEmailAddress(address));
                    }
                }
                return addressList.ToArray();
            }
            set
            {
                List<WRestEmailAddress> restAddressList = new List<WRestEmailAddress>();
                if (value != null)
                {
                    foreach (IWEmailAddress address in value)
                    {
                        // Copies only Address and Name into a fresh REST object, so later changes
                        // to the passed-in objects do not reach the profile.
                        restAddressList.Add(new WRestEmailAddress { Address = address.Address, Name = address.Name });
                    }
                }
                // Null input stores an empty array, never null.
                Profile.From = restAddressList.ToArray();
            }
        }

        public IWEmailAddress[] To
        {
            get
            {
                List<IWEmailAddress> addressList = new List<IWEmailAddress>();
                if (Profile.To != null)
                {
                    foreach (WRestEmailAddress address in Profile.To)
                    {
                        addressList.Add(new WEmailAddress(address));
                    }
                }
                return addressList.ToArray();
            }
            set
            {
                List<WRestEmailAddress> restAddressList = new List<WRestEmailAddress>();
                if (value != null)
                {
                    foreach (IWEmailAddress address in value)
                    {
                        restAddressList.Add(new WRestEmailAddress { Address = address.Address, Name = address.Name });
                    }
                }
                Profile.To = restAddressList.ToArray();
            }
        }

        public IWEmailAddress[] CC
        {
            get
            {
                List<IWEmailAddress> addressList = new List<IWEmailAddress>();
                if (Profile.CC != null)
                {
                    foreach (WRestEmailAddress address in Profile.CC)
                    {
                        addressList.Add(new WEmailAddress(address));
                    }
                }
                return addressList.ToArray();
            }
            set
            {
                List<WRestEmailAddress> restAddressList = new List<WRestEmailAddress>();
                if (value != null)
                {
                    foreach (IWEmailAddress address in value)
                    {
                        restAddressList.Add(new WRestEmailAddress { Address = address.Address, Name = address.Name });
                    }
                }
                Profile.CC = restAddressList.ToArray();
            }
        }

        public IWEmailAttachment[] Attachments
        {
            get
            {
                List<IWEmailAttachment> attachmentList = new List<IWEmailAttachment>();
                if (Profile.Attachments != null)
                {
                    foreach (WRestEmailAttachment attachment in Profile.Attachments)
                    {
                        attachmentList.Add(new WEmailAttachment(attachment));
                    }
                }
                return attachmentList.ToArray();
            }
            set
            {
                List<WRestEmailAttachment> restAttachmentList = new List<WRestEmailAttachment>();
                if (value != null)
                {
                    foreach (IWEmailAttachment attachment in value)
                    {
                        // Only Id, Name and Size are copied from each attachment into the new REST
                        // item.
                        restAttachmentList.Add(new WRestEmailAttachment { Id = attachment.Id, Name = attachment.Name, Size = attachment.Size });
                    }
                }
                Profile.Attachments = restAttachmentList.ToArray();
            }
        }
    }

    public class WEmailAddress : IWEmailAddress
    {
        private WRestEmailAddress RestAddress { get; }

        public WEmailAddress()
        {
            RestAddress = new WRestEmailAddress();
        }

        public WEmailAddress(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (input is WRestEmailAddress emailAddress)
            {
                // Keeps the caller's REST object itself, not a copy, so both share the same state.
                RestAddress = emailAddress;
            }
            else
            {
                throw new ArgumentException("invalid type", nameof(input));
            }
        }

        public string Name
        {
            get => RestAddress.Name;

            set => RestAddress.Name = value;
        }

        public string Address
        {
            get => RestAddress.Address;

            set => RestAddress.Address = value;
        }
    }

    public class WEmailAttachment : IWEmailAttachment
    {
        private WRestEmailAttachment RestAttachment { get; }
        public WEmailAttachment()
        {
            RestAttachment = new WRestEmailAttachment();
        }

        public WEmailAttachment(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (input is WRestEmailAttachment emailAttachment)
            {
                RestAttachment = emailAttachment;
            }
            else
            {
                throw new ArgumentException("invalid type", nameof(input));
            }
        }

        public string Id
        {
            get => RestAttachment.Id;

            set => RestAttachment.Id = value;
        }

        public string Name
        {
            get => RestAttachment.Name;

            set => RestAttachment.Name = value;
        }

        public long Size
        {
            get => RestAttachment.Size;

            set => RestAttachment.Size = value;
        }
    }
}
