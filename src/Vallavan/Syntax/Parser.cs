/*
 * Turns an integer token tag into the matching member of the tokenId enumeration, using one switch
 * inside a static method of the partial Parser class. Tags 0 to 215 each have exactly one case,
 * and so does 217. Any other integer falls to the default branch and raises an exception; this
 * includes 216, every negative value and anything above 217. The method keeps no state and calls
 * nothing else, so the result depends only on the argument.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    public static partial class Parser 
    {

        /// <summary>
        /// The enum value comes from a direct case lookup, not from arithmetic on the number, so
        /// the tag numbering and the order of the enum's members are linked only through these
        /// cases. Reordering the enum's members leaves every result unchanged, but a change in tag
        /// numbering needs the cases here edited to match. For example, tokenTagToTokenId(24)
        /// returns TOKEN_T_ASSIGN and tokenTagToTokenId(29) returns TOKEN_T_DOTDOT.
        /// </summary>
        public static tokenId tokenTagToTokenId(int tokenIdx) 
        {
            // No range check happens before the switch. A tag outside the listed cases, such as -1
            // or 300, is caught only by the default branch at the end.
            switch (tokenIdx)
            {
                // Tags 0 to 29 map to operator and punctuation tokens. The four ...EQ tokens take
                // tags 0 to 3, ahead of the one-symbol tokens, and double forms sit right after
                // their single partners: TOKEN_T_COLONCOLON (5) after TOKEN_T_COLON (4), and
                // TOKEN_T_DOTDOT (29) after TOKEN_T_DOT (28).
                case  0 : return tokenId.TOKEN_T_PLUSEQ;
                case  1 : return tokenId.TOKEN_T_MINUSEQ;
                case  2 : return tokenId.TOKEN_T_MULTEQ;
                case  3 : return tokenId.TOKEN_T_DIVEQ;
                case  4 : return tokenId.TOKEN_T_COLON;
                case  5 : return tokenId.TOKEN_T_COLONCOLON;
                case  6 : return tokenId.TOKEN_T_BAR;
                case  7 : return tokenId.TOKEN_T_AMPERSAND;
                case  8 : return tokenId.TOKEN_T_QUESTIONMARK;
                case  9 : return tokenId.TOKEN_T_LCURLY;
                case  10 : return tokenId.TOKEN_T_RCURLY;
                case  11 : return tokenId.TOKEN_T_EQUAL;
                case  12 : return tokenId.TOKEN_T_LT;
                case  13 : return tokenId.TOKEN_T_GT;
                case  14 : return tokenId.TOKEN_T_SEMICOLON;
                case  15 : return tokenId.TOKEN_T_LPAR;
                case  16 : return tokenId.TOKEN_T_RPAR;
                case  17 : return tokenId.TOKEN_T_LBRACK;
                case  18 : return tokenId.TOKEN_T_RBRACK;
                case  19 : return tokenId.TOKEN_T_PLUS;
                case  20 : return tokenId.TOKEN_T_MINUS;
                case  21 : return tokenId.TOKEN_T_MULT;
                case  22 : return tokenId.TOKEN_T_FSLASH;
                case  23 : return tokenId.TOKEN_T_COMMA;
                // TOKEN_T_EQUAL (11) and TOKEN_T_ASSIGN (24) are separate tags with separate
                // results, so code that matches on one of them never matches the other.
                case  24 : return tokenId.TOKEN_T_ASSIGN;
                case  25 : return tokenId.TOKEN_T_NOTEQUAL;
                case  26 : return tokenId.TOKEN_T_LE;
                case  27 : return tokenId.TOKEN_T_GE;
                case  28 : return tokenId.TOKEN_T_DOT;
                case  29 : return tokenId.TOKEN_T_DOTDOT;
                // Tags 30 to 64 map to the TOKEN_T_PROPERTYTYPE_ family, whose names run in
                // descending alphabetical order from TEXTEXPRESSION at 30 down to BOOLEAN at 64.
                // That order lets a reader find a name's tag by scanning, and it puts prefix pairs
                // next to each other, such as LITERALORENUMLITERAL (44) just before LITERAL (45).
                case  30 : return tokenId.TOKEN_T_PROPERTYTYPE_TEXTEXPRESSION;
                case  31 : return tokenId.TOKEN_T_PROPERTYTYPE_TABLEVIEW;
                case  32 : return tokenId.TOKEN_T_PROPERTYTYPE_TABLERELATION;
                case  33 : return tokenId.TOKEN_T_PROPERTYTYPE_TABLEFILTER;
                case  34 : return tokenId.TOKEN_T_PROPERTYTYPE_STYLEEXPRESSION;
                case  35 : return tokenId.TOKEN_T_PROPERTYTYPE_STRINGLITERAL;
                case  36 : return tokenId.TOKEN_T_PROPERTYTYPE_REFERENCE;
                case  37 : return tokenId.TOKEN_T_PROPERTYTYPE_PERMISSION;
                case  38 : return tokenId.TOKEN_T_PROPERTYTYPE_PAGEFIELDREFERENCE;
                case  39 : return tokenId.TOKEN_T_PROPERTYTYPE_ORDERBY;
                case  40 : return tokenId.TOKEN_T_PROPERTYTYPE_OPTIONVALUES;
                case  41 : return tokenId.TOKEN_T_PROPERTYTYPE_OBJECTREFERENCE;
                case  42 : return tokenId.TOKEN_T_PROPERTYTYPE_MULTILANGUAGE;
                case  43 : return tokenId.TOKEN_T_PROPERTYTYPE_MEMBERREFERENCE;
                case  44 : return tokenId.TOKEN_T_PROPERTYTYPE_LITERALORENUMLITERAL;
                case  45 : return tokenId.TOKEN_T_PROPERTYTYPE_LITERAL;
                case  46 : return tokenId.TOKEN_T_PROPERTYTYPE_LABELORENUMLITERAL;
                case  47 : return tokenId.TOKEN_T_PROPERTYTYPE_LABEL;
                case  48 : return tokenId.TOKEN_T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS;
                case  49 : return tokenId.TOKEN_T_PROPERTYTYPE_INTEGEREXPRESSION;
                case  50 : return tokenId.TOKEN_T_PROPERTYTYPE_INT32LITERAL;
                case  51 : return tokenId.TOKEN_T_PROPERTYTYPE_IMAGE;
                case  52 : return tokenId.TOKEN_T_PROPERTYTYPE_FILTERS;
                case  53 : return tokenId.TOKEN_T_PROPERTYTYPE_ENUMLITERAL;
                case  54 : return tokenId.TOKEN_T_PROPERTYTYPE_DECIMALPLACES;
                case  55 : return tokenId.TOKEN_T_PROPERTYTYPE_DATAITEMLINK;
                case  56 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDSTRINGS;
                case  57 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDREFERENCES;
                // The two COMMASEPARATEDIDENTIFIER... cases at 58 and 59 share a long prefix and
                // differ only near the end. Compare the full names when editing either one.
                case  58 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL;
                case  59 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST;
                case  60 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDFIELDS;
                case  61 : return tokenId.TOKEN_T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS;
                case  62 : return tokenId.TOKEN_T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION;
                case  63 : return tokenId.TOKEN_T_PROPERTYTYPE_CALCFORMULA;
                case  64 : return tokenId.TOKEN_T_PROPERTYTYPE_BOOLEAN;
                // Tags 65 to 205 map to keyword tokens, again in descending alphabetical order,
                // starting with TOKEN_T_XOR at 65 and ending with TOKEN_T_ACTION at 205. Names
                // that extend one another therefore land on neighbouring tags, and the longer name
                // gets the lower number: TOKEN_T_VIEWS is 70 and TOKEN_T_VIEW is 71, while
                // TOKEN_T_MODIFY is 128 and TOKEN_T_MOD is 129.
                case  65 : return tokenId.TOKEN_T_XOR;
                case  66 : return tokenId.TOKEN_T_XMLPORT;
                case  67 : return tokenId.TOKEN_T_WITH;
                case  68 : return tokenId.TOKEN_T_WHILE;
                case  69 : return tokenId.TOKEN_T_WHERE;
                case  70 : return tokenId.TOKEN_T_VIEWS;
                case  71 : return tokenId.TOKEN_T_VIEW;
                case  72 : return tokenId.TOKEN_T_VAR;
                case  73 : return tokenId.TOKEN_T_VALUE;
                case  74 : return tokenId.TOKEN_T_USING;
                case  75 : return tokenId.TOKEN_T_USERCONTROL;
                case  76 : return tokenId.TOKEN_T_UPPERLIMIT;
                case  77 : return tokenId.TOKEN_T_UNTIL;
                case  78 : return tokenId.TOKEN_T_TYPE;
                // Because the keywords are sorted by name, related tokens can be far apart:
                // TOKEN_T_TRUE is 79 while TOKEN_T_FALSE is 158. Code that tests for either one
                // has to list both tags, not a range.
                case  79 : return tokenId.TOKEN_T_TRUE;
                case  80 : return tokenId.TOKEN_T_TRIGGER;
                case  81 : return tokenId.TOKEN_T_TO;
                case  82 : return tokenId.TOKEN_T_THEN;
                case  83 : return tokenId.TOKEN_T_TEXTELEMENT;
                case  84 : return tokenId.TOKEN_T_TEXTCONST;
                case  85 : return tokenId.TOKEN_T_TEXTATTRIBUTE;
                case  86 : return tokenId.TOKEN_T_TESTREQUESTPAGE;
                case  87 : return tokenId.TOKEN_T_TESTPAGE;
                case  88 : return tokenId.TOKEN_T_TEMPORARY;
                case  89 : return tokenId.TOKEN_T_TABLEEXTENSION;
                case  90 : return tokenId.TOKEN_T_TABLEELEMENT;
                case  91 : return tokenId.TOKEN_T_TABLEDATA;
                case  92 : return tokenId.TOKEN_T_TABLE;
                case  93 : return tokenId.TOKEN_T_SYSTEMPART;
                case  94 : return tokenId.TOKEN_T_SYSTEMACTION;
                case  95 : return tokenId.TOKEN_T_SYSTEM;
                case  96 : return tokenId.TOKEN_T_SUM;
                case  97 : return tokenId.TOKEN_T_SORTING;
                case  98 : return tokenId.TOKEN_T_SEPARATOR;
                case  99 : return tokenId.TOKEN_T_SCHEMA;
                case  100 : return tokenId.TOKEN_T_REQUESTPAGE;
                case  101 : return tokenId.TOKEN_T_REPORTEXTENSION;
                case  102 : return tokenId.TOKEN_T_REPORT;
                case  103 : return tokenId.TOKEN_T_REPEATER;
                case  104 : return tokenId.TOKEN_T_REPEAT;
                case  105 : return tokenId.TOKEN_T_RENDERING;
                case  106 : return tokenId.TOKEN_T_RECORD;
                case  107 : return tokenId.TOKEN_T_QUERY;
                case  108 : return tokenId.TOKEN_T_PROTECTED;
                // The MOVE... tokens take 124 to 127 and the ADD... tokens take 198 to 202. In
                // each group the sort order places the bare or shortest form last, so TOKEN_T_ADD
                // is 202 after TOKEN_T_ADDAFTER at 201.
                case  109 : return tokenId.TOKEN_T_PROFILEEXTENSION;
                case  110 : return tokenId.TOKEN_T_PROFILE;
                case  111 : return tokenId.TOKEN_T_PROCEDURE;
                case  112 : return tokenId.TOKEN_T_PERMISSIONSETEXTENSION;
                case  113 : return tokenId.TOKEN_T_PERMISSIONSET;
                case  114 : return tokenId.TOKEN_T_PART;
                case  115 : return tokenId.TOKEN_T_PAGEEXTENSION;
                case  116 : return tokenId.TOKEN_T_PAGECUSTOMIZATION;
                case  117 : return tokenId.TOKEN_T_PAGE;
                case  118 : return tokenId.TOKEN_T_ORDER;
                case  119 : return tokenId.TOKEN_T_OR;
                case  120 : return tokenId.TOKEN_T_OPTION;
                case  121 : return tokenId.TOKEN_T_OF;
                case  122 : return tokenId.TOKEN_T_NOT;
                case  123 : return tokenId.TOKEN_T_NAMESPACE;
                case  124 : return tokenId.TOKEN_T_MOVELAST;
                case  125 : return tokenId.TOKEN_T_MOVEFIRST;
                case  126 : return tokenId.TOKEN_T_MOVEBEFORE;
                case  127 : return tokenId.TOKEN_T_MOVEAFTER;
                case  128 : return tokenId.TOKEN_T_MODIFY;
                case  129 : return tokenId.TOKEN_T_MOD;
                case  130 : return tokenId.TOKEN_T_MIN;
                case  131 : return tokenId.TOKEN_T_MAX;
                case  132 : return tokenId.TOKEN_T_LOOKUP;
                case  133 : return tokenId.TOKEN_T_LOCAL;
                case  134 : return tokenId.TOKEN_T_LAYOUT;
                case  135 : return tokenId.TOKEN_T_LABELS;
                case  136 : return tokenId.TOKEN_T_LABEL;
                case  137 : return tokenId.TOKEN_T_KEYS;
                case  138 : return tokenId.TOKEN_T_KEY;
                case  139 : return tokenId.TOKEN_T_IS;
                case  140 : return tokenId.TOKEN_T_INTERNAL;
                case  141 : return tokenId.TOKEN_T_INTERFACE;
                case  142 : return tokenId.TOKEN_T_IN;
                case  143 : return tokenId.TOKEN_T_IMPLEMENTS;
                case  144 : return tokenId.TOKEN_T_IF;
                case  145 : return tokenId.TOKEN_T_GROUP;
                case  146 : return tokenId.TOKEN_T_GRID;
                case  147 : return tokenId.TOKEN_T_FOREACH;
                case  148 : return tokenId.TOKEN_T_FOR;
                case  149 : return tokenId.TOKEN_T_FIXED;
                case  150 : return tokenId.TOKEN_T_FILTER;
                // TOKEN_T_END (166), TOKEN_T_EOF (207) and TOKEN_end_of_input (217) are three
                // distinct results. Code that checks for a stop condition must name the one it
                // means.
                case  151 : return tokenId.TOKEN_T_FILEUPLOADACTION;
                case  152 : return tokenId.TOKEN_T_FIELDS;
                case  153 : return tokenId.TOKEN_T_FIELDGROUPS;
                case  154 : return tokenId.TOKEN_T_FIELDGROUP;
                case  155 : return tokenId.TOKEN_T_FIELDELEMENT;
                case  156 : return tokenId.TOKEN_T_FIELDATTRIBUTE;
                case  157 : return tokenId.TOKEN_T_FIELD;
                case  158 : return tokenId.TOKEN_T_FALSE;
                case  159 : return tokenId.TOKEN_T_EXTENDS;
                case  160 : return tokenId.TOKEN_T_EXIT;
                case  161 : return tokenId.TOKEN_T_EXIST;
                case  162 : return tokenId.TOKEN_T_EVENT;
                case  163 : return tokenId.TOKEN_T_ENUMEXTENSION;
                case  164 : return tokenId.TOKEN_T_ENUM;
                case  165 : return tokenId.TOKEN_T_ENTITLEMENT;
                case  166 : return tokenId.TOKEN_T_END;
                case  167 : return tokenId.TOKEN_T_ELSE;
                case  168 : return tokenId.TOKEN_T_ELEMENTS;
                case  169 : return tokenId.TOKEN_T_DOWNTO;
                case  170 : return tokenId.TOKEN_T_DOTNET;
                case  171 : return tokenId.TOKEN_T_DO;
                case  172 : return tokenId.TOKEN_T_DIV;
                case  173 : return tokenId.TOKEN_T_DESCENDING;
                case  174 : return tokenId.TOKEN_T_DATASET;
                case  175 : return tokenId.TOKEN_T_DATAITEM;
                case  176 : return tokenId.TOKEN_T_CUSTOMIZES;
                case  177 : return tokenId.TOKEN_T_CUSTOMACTION;
                case  178 : return tokenId.TOKEN_T_CUEGROUP;
                case  179 : return tokenId.TOKEN_T_COUNT;
                case  180 : return tokenId.TOKEN_T_CONTROLADDIN;
                case  181 : return tokenId.TOKEN_T_CONST;
                case  182 : return tokenId.TOKEN_T_COLUMN;
                case  183 : return tokenId.TOKEN_T_CODEUNIT;
                case  184 : return tokenId.TOKEN_T_CHARTPART;
                case  185 : return tokenId.TOKEN_T_CASE;
                case  186 : return tokenId.TOKEN_T_BREAK;
                case  187 : return tokenId.TOKEN_T_BEGIN;
                case  188 : return tokenId.TOKEN_T_AVERAGE;
                case  189 : return tokenId.TOKEN_T_ASSERTERROR;
                case  190 : return tokenId.TOKEN_T_ASSEMBLY;
                case  191 : return tokenId.TOKEN_T_ASCENDING;
                case  192 : return tokenId.TOKEN_T_AS;
                case  193 : return tokenId.TOKEN_T_ARRAY;
                case  194 : return tokenId.TOKEN_T_AREA;
                case  195 : return tokenId.TOKEN_T_AND;
                case  196 : return tokenId.TOKEN_T_ANALYSISVIEWS;
                case  197 : return tokenId.TOKEN_T_ANALYSISVIEW;
                case  198 : return tokenId.TOKEN_T_ADDLAST;
                case  199 : return tokenId.TOKEN_T_ADDFIRST;
                case  200 : return tokenId.TOKEN_T_ADDBEFORE;
                case  201 : return tokenId.TOKEN_T_ADDAFTER;
                case  202 : return tokenId.TOKEN_T_ADD;
                case  203 : return tokenId.TOKEN_T_ACTIONS;
                case  204 : return tokenId.TOKEN_T_ACTIONREF;
                case  205 : return tokenId.TOKEN_T_ACTION;
                // Tag 206 maps to TOKEN_T_ID and 207 to TOKEN_T_EOF. Both come after the sorted
                // keyword block and are not part of its alphabetical run, so adding a keyword by
                // name order does not involve these tags.
                case  206 : return tokenId.TOKEN_T_ID;
                case  207 : return tokenId.TOKEN_T_EOF;
                // Tags 208 to 214 map to TOKEN_T_DATETIME, TOKEN_T_TIME, TOKEN_T_DATE,
                // TOKEN_T_STRING, TOKEN_T_BIGINT, TOKEN_T_INT and TOKEN_T_REAL, in that order.
                // This block does not follow the alphabetical rule of the keyword block.
                case  208 : return tokenId.TOKEN_T_DATETIME;
                case  209 : return tokenId.TOKEN_T_TIME;
                case  210 : return tokenId.TOKEN_T_DATE;
                case  211 : return tokenId.TOKEN_T_STRING;
                case  212 : return tokenId.TOKEN_T_BIGINT;
                case  213 : return tokenId.TOKEN_T_INT;
                case  214 : return tokenId.TOKEN_T_REAL;
                // TOKEN_error at 215 and TOKEN_end_of_input at 217 lack the T_ prefix carried by
                // every other result, but they are returned in the same way as any other case. Tag
                // 216 has no case, so it is the only integer between them that throws.
                case  215 : return tokenId.TOKEN_error;
                case  217 : return tokenId.TOKEN_end_of_input;
                // Any unmatched tag, for example 216 or -1, raises a plain System.Exception with
                // the message shown. The method never falls back to a default enum value, so
                // callers that may pass other integers must catch the exception or filter the tag
                // first.
                default : throw  new Exception("tokenTagToTokenId: bad token");
            }
        }

    }

}
