/*
 * Holds the static data that schema and staging code share: the histology and site code lists,
 * each built once by splitting a space-separated literal into a List<string>, and the NAACCR item
 * number for each DataElement that has one. It also converts between DataElement and TNMTableRole,
 * which share numbers for T, N, M, the stage groups and SSF1 to SSF25 but not for the derived
 * stages, and it sorts and de-duplicates a grouping's histology list in place. All of these are
 * public static fields, so a change made by any caller is seen by every later caller.
 */
using System.Collections.Generic;
using System.Linq;

namespace TNM_Staging
{
    /// <summary>
    /// Code lists and element mappings shared by the schemas and the staging code.
    /// </summary>
    public static class GlobalData
    {
        /// <summary>
        /// The ICD-O-3 morphology codes, without behavior.
        /// </summary>
        public static List<string> histList = new List<string>((
            "8000 8001 8002 8003 8004 8005 8010 8011 8012 8013 8014 8015 8020 8021 8022 8030 " +
            "8031 8032 8033 8034 8035 8040 8041 8042 8043 8044 8045 8046 8050 8051 8052 8060 " +
            "8070 8071 8072 8073 8074 8075 8076 8077 8078 8080 8081 8082 8083 8084 8090 8091 " +
            "8092 8093 8094 8095 8096 8097 8098 8100 8101 8102 8103 8110 8120 8121 8122 8123 " +
            "8124 8130 8131 8140 8141 8142 8143 8144 8145 8146 8147 8148 8150 8151 8152 8153 " +
            "8154 8155 8156 8160 8161 8162 8170 8171 8172 8173 8174 8175 8180 8190 8191 8200 " +
            "8201 8202 8204 8210 8211 8212 8213 8214 8215 8220 8221 8230 8231 8240 8241 8242 " +
            "8243 8244 8245 8246 8247 8248 8249 8250 8251 8252 8253 8254 8255 8260 8261 8262 " +
            "8263 8264 8270 8271 8272 8280 8281 8290 8300 8310 8311 8312 8313 8314 8315 8316 " +
            "8317 8318 8319 8320 8321 8322 8323 8324 8325 8330 8331 8332 8333 8334 8335 8336 " +
            "8337 8340 8341 8342 8343 8344 8345 8346 8347 8350 8360 8361 8370 8380 8381 8382 " +
            "8383 8384 8390 8391 8392 8400 8401 8402 8403 8404 8405 8406 8407 8408 8409 8410 " +
            "8413 8420 8430 8440 8441 8442 8443 8444 8450 8451 8452 8453 8460 8461 8462 8463 " +
            "8470 8471 8472 8473 8480 8481 8482 8490 8500 8501 8502 8503 8504 8505 8506 8507 " +
            "8508 8510 8512 8513 8514 8520 8521 8522 8523 8524 8525 8530 8540 8541 8542 8543 " +
            "8550 8551 8560 8561 8562 8570 8571 8572 8573 8574 8575 8576 8580 8581 8582 8583 " +
            "8584 8585 8586 8587 8588 8589 8590 8591 8592 8593 8594 8600 8601 8602 8610 8620 " +
            "8621 8622 8623 8630 8631 8632 8633 8634 8640 8641 8642 8650 8660 8670 8680 8681 " +
            "8682 8683 8690 8691 8692 8693 8700 8710 8711 8712 8713 8720 8721 8722 8723 8725 " +
            "8726 8727 8728 8730 8740 8741 8742 8743 8744 8745 8746 8750 8760 8761 8762 8770 " +
            "8771 8772 8773 8774 8780 8790 8800 8801 8802 8803 8804 8805 8806 8810 8811 8812 " +
            "8813 8814 8815 8820 8821 8822 8823 8824 8825 8826 8827 8830 8831 8832 8833 8834 " +
            "8835 8836 8840 8841 8842 8850 8851 8852 8853 8854 8855 8856 8857 8858 8860 8861 " +
            "8862 8870 8880 8881 8890 8891 8892 8893 8894 8895 8896 8897 8898 8900 8901 8902 " +
            "8903 8904 8905 8910 8912 8920 8921 8930 8931 8932 8933 8934 8935 8936 8940 8941 " +
            "8950 8951 8959 8960 8963 8964 8965 8966 8967 8970 8971 8972 8973 8974 8980 8981 " +
            "8982 8983 8990 8991 9000 9010 9011 9012 9013 9014 9015 9016 9020 9030 9040 9041 " +
            "9042 9043 9044 9050 9051 9052 9053 9054 9055 9060 9061 9062 9063 9064 9065 9070 " +
            "9071 9072 9073 9080 9081 9082 9083 9084 9085 9090 9091 9100 9101 9102 9103 9104 " +
            "9105 9110 9120 9121 9122 9123 9124 9125 9130 9131 9132 9133 9135 9136 9140 9141 " +
            "9142 9150 9160 9161 9170 9171 9172 9173 9174 9175 9180 9181 9182 9183 9184 9185 " +
            "9186 9187 9191 9192 9193 9194 9195 9200 9210 9220 9221 9230 9231 9240 9241 9242 " +
            "9243 9250 9251 9252 9260 9261 9262 9270 9271 9272 9273 9274 9275 9280 9281 9282 " +
            "9290 9300 9301 9302 9310 9311 9312 9320 9321 9322 9330 9340 9341 9342 9350 9351 " +
            "9352 9360 9361 9362 9363 9364 9365 9370 9371 9372 9373 9380 9381 9382 9383 9384 " +
            "9390 9391 9392 9393 9394 9400 9401 9410 9411 9412 9413 9420 9421 9423 9424 9430 " +
            "9440 9441 9442 9444 9450 9451 9460 9470 9471 9472 9473 9474 9480 9490 9491 9492 " +
            "9493 9500 9501 9502 9503 9504 9505 9506 9507 9508 9510 9511 9512 9513 9514 9520 " +
            "9521 9522 9523 9530 9531 9532 9533 9534 9535 9537 9538 9539 9540 9541 9550 9560 " +
            "9561 9562 9570 9571 9580 9581 9582 9590 9591 9596 9597 9650 9651 9652 9653 9654 " +
            "9655 9659 9661 9662 9663 9664 9665 9667 9670 9671 9673 9675 9678 9679 9680 9684 " +
            "9687 9688 9689 9690 9691 9695 9698 9699 9700 9701 9702 9705 9708 9709 9712 9714 " +
            "9716 9717 9718 9719 9724 9725 9726 9727 9728 9729 9731 9732 9733 9734 9735 9737 " +
            "9738 9740 9741 9742 9750 9751 9752 9753 9754 9755 9756 9757 9758 9760 9761 9762 " +
            "9764 9765 9766 9767 9768 9769 9800 9801 9805 9806 9807 9808 9809 9811 9812 9813 " +
            "9814 9815 9816 9817 9818 9819 9820 9823 9826 9827 9831 9832 9833 9834 9835 9836 " +
            "9837 9840 9860 9861 9863 9865 9866 9867 9869 9870 9871 9872 9873 9874 9875 9876 " +
            "9891 9895 9896 9897 9898 9910 9911 9920 9930 9931 9940 9945 9946 9948 9950 9960 " +
            "9961 9962 9963 9964 9965 9966 9967 9970 9971 9975 9980 9982 9983 9984 9985 9986 " +
            "9987 9989 9991 9992").Split(' '));

        /// <summary>
        /// The ICD-O-3 topography codes, without the "C" and the dot.
        /// </summary>
        public static List<string> siteList = new List<string>((
            "000 001 002 003 004 005 006 008 009 019 020 021 022 023 024 028 029 030 031 039 040 " +
            "041 048 049 050 051 052 058 059 060 061 062 068 069 079 080 081 088 089 090 091 098 " +
            "099 100 101 102 103 104 108 109 110 111 112 113 118 119 129 130 131 132 138 139 140 " +
            "142 148 150 151 152 153 154 155 158 159 160 161 162 163 164 165 166 168 169 170 171 " +
            "172 173 178 179 180 181 182 183 184 185 186 187 188 189 199 209 210 211 212 218 220 " +
            "221 239 240 241 248 249 250 251 252 253 254 257 258 259 260 268 269 300 301 310 311 " +
            "312 313 318 319 320 321 322 323 328 329 339 340 341 342 343 348 349 379 380 381 382 " +
            "383 384 388 390 398 399 400 401 402 403 408 409 410 411 412 413 414 418 419 420 421 " +
            "422 423 424 440 441 442 443 444 445 446 447 448 449 470 471 472 473 474 475 476 478 " +
            "479 480 481 482 488 490 491 492 493 494 495 496 498 499 500 501 502 503 504 505 506 " +
            "508 509 510 511 512 518 519 529 530 531 538 539 540 541 542 543 548 549 559 569 570 " +
            "571 572 573 574 577 578 579 589 600 601 602 608 609 619 620 621 629 630 631 632 637 " +
            "638 639 649 659 669 670 671 672 673 674 675 676 677 678 679 680 681 688 689 690 691 " +
            "692 693 694 695 696 698 699 700 701 709 710 711 712 713 714 715 716 717 718 719 720 " +
            "721 722 723 724 725 728 729 739 740 741 749 750 751 752 753 754 755 758 759 760 761 " +
            "762 763 764 765 767 768 770 771 772 773 774 775 778 779 809").Split(' '));

        /// <summary>
        /// The NAACCR item number of each data element that has one.
        /// </summary>
        public static Dictionary<DataElement, int> elementNAACCRMap = new Dictionary<DataElement, int>()
        {
            { DataElement.CLINICAL_T, 940 }, { DataElement.CLINICAL_N, 950 }, { DataElement.CLINICAL_M, 960 },
            { DataElement.CLINICAL_STAGE_GRP, 970 }, { DataElement.PATHOLOGIC_T, 880 }, { DataElement.PATHOLOGIC_N, 890 },
            { DataElement.PATHOLOGIC_M, 900 }, { DataElement.PATHOLOGIC_STAGE_GRP, 910 },
            { DataElement.SSF1, 2880 }, { DataElement.SSF2, 2890 }, { DataElement.SSF3, 2900 }, { DataElement.SSF4, 2910 },
            { DataElement.SSF5, 2920 }, { DataElement.SSF6, 2930 }, { DataElement.SSF7, 2861 }, { DataElement.SSF8, 2862 },
            { DataElement.SSF9, 2863 }, { DataElement.SSF10, 2864 }, { DataElement.SSF11, 2865 }, { DataElement.SSF12, 2866 },
            { DataElement.SSF13, 2867 }, { DataElement.SSF14, 2868 }, { DataElement.SSF15, 2869 }, { DataElement.SSF16, 2870 },
            { DataElement.SSF17, 2871 }, { DataElement.SSF18, 2872 }, { DataElement.SSF19, 2873 }, { DataElement.SSF20, 2874 },
            { DataElement.SSF21, 2875 }, { DataElement.SSF22, 2876 }, { DataElement.SSF23, 2877 }, { DataElement.SSF24, 2878 },
            { DataElement.SSF25, 2879 }, { DataElement.PRIMARY_SITE, 400 }, { DataElement.HIST_ICD_O_3, 522 },
            { DataElement.YEAR_OF_DIAGNOSIS, 390 }, { DataElement.TUMORSIZE, 2800 }, { DataElement.BEHAV, 523 },
            { DataElement.GRADE, 440 }, { DataElement.AGE, 230 }, { DataElement.SEX, 220 }, { DataElement.TNM_EDITION, 1060 },
            { DataElement.TNM_CLIN_DESCRIPTOR, 980 }, { DataElement.TNM_PATH_DESCRIPTOR, 920 },
            { DataElement.DERIVED_CLINICAL_STAGE_GRP, 3650 }, { DataElement.DERIVED_PATHOLOGIC_STAGE_GRP, 3655 },
        };

        /// <summary>
        /// Values 0 to 32 are the same member in both enums; the derived stages are 44 and 45 in
        /// DataElement and 33 and 34 in TNMTableRole; anything else maps to NONE.
        /// </summary>
        public static TNMTableRole DataElementToTableRole(DataElement element)
        {
            // The cast keeps the integer value, so this branch is correct only while CLINICAL_T
            // through SSF25 carry the same numbers in both enums; an element outside that range
            // falls through to the derived-stage tests.
            if (element >= DataElement.CLINICAL_T && element <= DataElement.SSF25)
            {
                // E.g. DataElement.CLINICAL_N becomes TNMTableRole.CLINICAL_N, because both have
                // the same number.
                return (TNMTableRole)element;
            }
            // A cast would give role 44 instead of DERIVED_CLINICAL_STAGE (33), so each derived
            // stage is mapped by name.
            if (element == DataElement.DERIVED_CLINICAL_STAGE_GRP)
            {
                return TNMTableRole.DERIVED_CLINICAL_STAGE;
            }
            if (element == DataElement.DERIVED_PATHOLOGIC_STAGE_GRP)
            {
                return TNMTableRole.DERIVED_PATHOLOGIC_STAGE;
            }
            // NONE and every other element outside the range above come out as NONE, so a caller
            // cannot tell an input of NONE from an element that has no table role.
            return TNMTableRole.NONE;
        }

        /// <summary>
        /// Reverses DataElementToTableRole: a role from CLINICAL_T to SSF25, or either derived
        /// stage, goes back to the element it came from, and any other role gives DataElement.NONE.
        /// </summary>
        public static DataElement TableRoleToDataElement(TNMTableRole role)
        {
            // This is the same range test as the forward method, so both methods depend on the two
            // enums keeping equal numbers for these members.
            if (role >= TNMTableRole.CLINICAL_T && role <= TNMTableRole.SSF25)
            {
                // E.g. TNMTableRole.SSF15 becomes DataElement.SSF15.
                return (DataElement)role;
            }
            // DERIVED_CLINICAL_STAGE is 33, and a cast would give DataElement 33 rather than
            // DERIVED_CLINICAL_STAGE_GRP (44), so the mapping is by name.
            if (role == TNMTableRole.DERIVED_CLINICAL_STAGE)
            {
                return DataElement.DERIVED_CLINICAL_STAGE_GRP;
            }
            // Likewise 34 maps to DERIVED_PATHOLOGIC_STAGE_GRP at 45, not to DataElement 34.
            if (role == TNMTableRole.DERIVED_PATHOLOGIC_STAGE)
            {
                return DataElement.DERIVED_PATHOLOGIC_STAGE_GRP;
            }
            // Roles with no matching element, NONE among them, come back as DataElement.NONE.
            return DataElement.NONE;
        }

        /// <summary>
        /// Puts the grouping's histology codes in order without repeats, in the same list.
        /// </summary>
        public static void FormatHistCodes(SiteHistGrouping grouping)
        {
            // Distinct and OrderBy are lazy, so ToList must build the new list before the Clear
            // below; clearing first would leave the query nothing to read. OrderBy uses the
            // default string comparer, which puts four-digit codes in numeric order, e.g. {
            // "8260", "8140", "8260" } becomes { "8140", "8260" }. A null histologyCodes makes
            // Distinct throw ArgumentNullException.
            List<string> codes = grouping.histologyCodes.Distinct().OrderBy(c => c).ToList();
            // The same list object is emptied and refilled rather than replaced, so any other
            // reference to grouping.histologyCodes sees the sorted result.
            grouping.histologyCodes.Clear();
            grouping.histologyCodes.AddRange(codes);
        }
    }
}
