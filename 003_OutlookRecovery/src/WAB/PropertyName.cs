using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace OutlookRecovery.WAB
{
    /// <summary>
    /// Members take implicit sequential values from 0, so their order is their numbering. The
    /// trailing hex comments record each value. Inserting, removing or reordering a member shifts
    /// every later value and breaks the match between a recovered field number and its name.
    /// </summary>
    public enum PropertyName : int
    {
        nameFirstName,                      //               00
        nameMiddleName,                     //               01
        nameLastName,                       //               02
        nameTitleName,                      //               03
        nameDisplayName,                    //               04
        nameNickName,                       //               05
        nameEmail,                          //               06
        summaryEmail,                       //               07
        homeAddress,                        //               08
        homeCity,                           //               09
        homeProvince,                       //               0a
        homeZipCode,                        //               0b
        homeCountry,                        //               0c
        homePhone,                          //               0d
        homeFax,                            //               0e
        homeMobile,                         //               0f
        homeURL,                            //               10
        businessCompany,                    //               11
        businessStreetAddress,              //               12
        businessCity,                       //               13
        businessProvince,                   //               14
        businessZipCode,                    //               15
        businessCountry,                    //               16
        businessJobTitle,                   //               17
        businessDepartment,                 //               18
        businessOffice,                     //               19
        businessPhone,                      //               1a
        businessFax,                        //               1b
        businessPager,                      //               1c
        businessIpPhone,                    //               1d
        businessURL,                        //               1e
        businessProfession,                 //               1f
        personalSpouse,                     //               20
        personalChildern,                   //               21
        personalGender,                     //               22
        personalBirthDay,                   //               23
        personalAnniversary,                //               24
        othersNotes,                        //               25
        othersGroupMemebership,             //               26
        othersFolderLocation,               //               27
        /// <summary>
        /// REV sits between the group and folder fields and the timestamps at 0x28. Moving it would
        /// renumber both timestamps and everything after them.
        /// </summary>
        REV,                                //               28
        lastModificationTime,               //               29
        creationTime,                       //               2a
        /// <summary>
        /// The named fields end here at 0x2c, with conferencingAddresses.
        /// </summary>
        smtp,                               //               2b
        conferencingAddresses,              //               2c

        /// <summary>
        /// These reserved slots continue the numbering after the named fields. unused1 is 0x2d and
        /// unused37 is 0x51, so the enum spans 82 values, 0 to 0x51. New named fields should
        /// replace an unused slot instead of being inserted, so that existing values keep their
        /// numbers.
        /// </summary>
        unused1,
        unused2,
        unused3,
        unused4,
        unused5,
        unused6,
        unused7,
        unused8,
        unused9,
        unused10,
        unused11,
        unused12,
        unused13,
        unused14,
        unused15,
        unused16,
        unused17,
        unused18,
        unused19,
        unused20,
        unused21,
        unused22,
        unused23,
        unused24,
        unused25,
        unused26,
        unused27,
        unused28,
        unused29,
        unused30,
        unused31,
        unused32,
        unused33,
        unused34,
        unused35,
        unused36,
        unused37
    }
}
